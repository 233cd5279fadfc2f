/*
 * The dash patterns a pen strokes with: solid or dashed.
 */
namespace jalrofen.drawing
{
    internal enum DashStyle
    {
        Solid,
        Dash,
    }
}
