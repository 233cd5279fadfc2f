/*
 * Class with the strings d and s and an int c.
 */
namespace jalrofen.adto;

public class l
{
    public string d { get; set; }
    public string s { get; set; }
    public int c { get; set; }
}
