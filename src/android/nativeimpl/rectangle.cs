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

        public Vector A => Vector.ofValues(Left, Top);

        public Vector Center => Vector.ofValues(Left + 0.5 * Width, Top + 0.5 * Height);

        /// <summary> The smallest rectangle holding every point. </summary>
        public static rectangle WrapperFor(point[] points)
        {
            double left = double.MaxValue, top = double.MaxValue, right = double.MinValue, bottom = double.MinValue;
            foreach (var p in points)
            {
                left = System.Math.Min(left, p.X);
                top = System.Math.Min(top, p.Y);
                right = System.Math.Max(right, p.X);
                bottom = System.Math.Max(bottom, p.Y);
            }
            return new rectangle(left, top, right - left, bottom - top);
        }
    }
}
