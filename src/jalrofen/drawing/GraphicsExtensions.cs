namespace jalrofen.drawing
{
    /// <summary>
    /// Drawing helpers over <see cref="IGraphics"/>: a string drawn from its left or its right end.
    /// </summary>
    internal static class GraphicsExtensions
    {
        public enum alignment
        {
            left,
            right
        }

        /// <summary> The string on the baseline y, starting at x (left) or ending at x (right). </summary>
        public static void DrawString(this IGraphics g, string s, Font font, Brush brush, double x, double y, alignment alignment)
        {
            // Right alignment measures the string first so that x marks its right end; any other
            // value draws from x.
            if (alignment == alignment.right)
                g.DrawBottomRightAlignedString(s, font, brush, x, y);
            else
                g.DrawString(s, font, brush, x, y);
        }
    }
}
