/*
 * The weights text is drawn in: regular or bold.
 */
namespace jalrofen.drawing
{
    internal enum FontStyle
    {
        Regular,
        Bold,
    }
}
