using jalrofen.vectors;

namespace jalrofen.drawing
{
    /// <summary>
    /// An axis-aligned rectangle: its top-left corner and its size (y grows downwards).
    /// </summary>
    internal struct rectangle
    {
        public double Left;
        public double Top;
        public double Width;
        public double Height;

        public rectangle(double left, double top, double width, double height)
        {
            Left = left;
            Top = top;
            Width = width;
            Height = height;
        }

        public double Right => Left + Width;
        public double Bottom => Top + Height;

        public static rectangle atLocationWithSize(Vector location, Vector size) => new rectangle(location.X, location.Y, size.X, size.Y);
    }
}
