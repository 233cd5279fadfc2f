using System;

namespace jalrofen.drawing
{
    /// <summary>
    /// Represents a font for rendering, that is, a typographic (font-family) and style (size, weighting etc) but untied
    /// to any particular graphics context.
    /// </summary>
    internal class Font
    {
        public double Size;
        public string FontFamily;

        public FontStyle fontStyle;

        public string fileName;

        public Font(string fontfamily, double size, FontStyle fontStyle, string fileName)
        {
            this.fileName = fileName;
            FontFamily = fontfamily;
            // Rounding to one decimal (12.34 becomes 12.3) lets nearly equal sizes compare and
            // hash as equal.
            Size = System.Math.Round(size, 1);
            this.fontStyle = fontStyle;
        }

        public Font(string fontfamily, double size) : this(fontfamily, size, FontStyle.Regular, null)
        {
        }

        /// <summary>
        /// This copies all four fields, so it compares equal to the source font.
        /// </summary>
        public Font(Font font) : this(font.FontFamily, font.Size, font.fontStyle, font.fileName)
        {
        }

        public Font Scaled(double scale)
        {
            return new Font(FontFamily, Size * scale, fontStyle, fileName);
        }

        /// <summary>
        /// Normalises the font size down to the nearest half point, so that font sizes that are near to eachother are equal,
        /// which makes matching and caching fonts by size easier.
        /// </summary>
        /// <returns>The font with the normalised size.</returns>
        public Font floorSize()
        {
            // Example: 12.3 floors to 12.0 and 12.7 floors to 12.5.
            return new Font(FontFamily, System.Math.Floor(2 * Size) / 2, fontStyle, fileName);
        }

        public Font WithFamily(string fontFamily)
        {
            return new Font(fontFamily, Size, fontStyle, fileName);
        }

        /// <summary>
        /// Equality covers family, size, style and fileName. The strings are compared exactly, so
        /// fonts that differ only in letter case are not equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            Font f = obj as Font;
            if (f == null)
            {
                return false;
            }
            return asTuple().Equals(f.asTuple());
        }

        /// <summary>
        /// The hash uses the same tuple as Equals, so equal fonts always hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return asTuple().GetHashCode();
        }

        System.Tuple<string, double, FontStyle, string> asTuple()
        {
            return new System.Tuple<string, double, FontStyle, string>(FontFamily, Size, fontStyle, fileName);
        }
    }
}
