/*
 * A 2-D location that converts from a tuple of doubles and to the vector type. Through that
 * conversion it can be offset by a vector or multiplied by a matrix.
 */
using jalrofen.vectors;

namespace jalrofen.drawing
{
    /// <summary>
    /// A location on a drawing surface, in logical units.
    /// </summary>
    internal struct point
    {
        public double X;
        public double Y;

        public point(double x, double y)
        {
            X = x;
            Y = y;
        }

        public static implicit operator point((double, double) pt) => new point(pt.Item1, pt.Item2);

        public static Vector operator +(point a, Vector b) => (Vector)a + b;

        public Vector asVector() => new Vector(X, Y);

        /// <summary>
        /// Unlike asVector, which gives two components, this gives three, placing the point on the
        /// plane z = 0.
        /// </summary>
        public Vector _3d => new Vector(X, Y, 0);

        public static point operator *(point p, Matrix T) => p.asVector() * T;
    }
}
