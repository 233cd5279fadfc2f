/*
 * Holds the referrer parameters as a single string.
 */
namespace jalrofen.adto;

public class insref
{
    public string referrerParams { get; set; }
}
