/*
 * Three nullable longs n, m and x, each of which may stay unset.
 */
namespace jalrofen.adto;

public class nr
{
    public long? n { get; set; }
    public long? m { get; set; }
    public long? x { get; set; }
}
