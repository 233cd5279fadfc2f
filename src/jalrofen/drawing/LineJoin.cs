/*
 * How stroked segments meet; round is the only kind.
 */
namespace jalrofen.drawing
{
    internal enum LineJoin
    {
        Round
    }
}
