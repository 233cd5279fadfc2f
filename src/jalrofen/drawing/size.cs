/*
 * A width and a height that convert both ways to the vector type, read as X and Y. The float views
 * are for drawing calls that take single precision.
 */
using jalrofen.vectors;

namespace jalrofen.drawing
{
    /// <summary>
    /// A width and a height, in logical units.
    /// </summary>
    internal struct size
    {
        public double Width;
        public double Height;

        public size(double width, double height)
        {
            Width = width;
            Height = height;
        }

        public static implicit operator Vector(size s) => new Vector(new[] { s.Width, s.Height });
        /// <summary>
        /// Only the vector's X and Y are read into the size.
        /// </summary>
        public static implicit operator size(Vector v) => new size(v.X, v.Y);

        public double X => Width;
        public double Y => Height;
        public float Xf => (float)Width;
        public float Yf => (float)Height;
        public size Clone() => new size(Width, Height);
    }
}
