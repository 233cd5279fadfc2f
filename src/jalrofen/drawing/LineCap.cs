/*
 * The shapes that a stroked line's ends take: flat or round.
 */
namespace jalrofen.drawing
{
    internal enum LineCap
    {
        Flat,
        Round
    }
}
