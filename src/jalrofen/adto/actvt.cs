/*
 * Data object with a single string member, nm.
 */
namespace jalrofen.adto;

public class actvt
{
    public string nm { get; set; }
}
