/*
 * Holds a json string alongside a compressed json string.
 */
namespace jalrofen.adto;

public struct volatile_state
{
    public string compressedJson { get; set; }
    public string json { get; set; }
}
