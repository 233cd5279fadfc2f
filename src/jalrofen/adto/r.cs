/*
 * Holds a single reason string.
 */
namespace jalrofen.adto;

public struct r
{
    public string reason { get; set; }
}
