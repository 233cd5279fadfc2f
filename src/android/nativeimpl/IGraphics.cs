using jalrofen.vectors;

namespace jalrofen.drawing
{
    /// <summary>
    /// A drawing surface.
    /// </summary>
    internal interface IGraphics
    {
        void DrawLine(Pen pen, point a, point b);
        void DrawString(string s, Font font, Brush brush, point location);
        void DrawString(string s, Font font, Brush brush, rectangle layout);
        void DrawCenterLeftAlignedString(string s, Font font, Brush brush, double x, double y);
        size MeasureString(string s, Font font);
    }
}
