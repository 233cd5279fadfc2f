/*
 * Value holder with a single nullable long x that may stay unset.
 */
namespace jalrofen.adto;

public struct gl
{
    public long? x { get; set; }
}
