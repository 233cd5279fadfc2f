using jalrofen.vectors;

namespace jalrofen.drawing
{
    /// <summary>
    /// A polyline given by the vectors of its x and its y coordinates.
    /// </summary>
    internal class VectorGraphicsPath : IGraphicsPath
    {
        public Vector X { get; set; } = new Vector(new double[0]);
        public Vector Y { get; set; } = new Vector(new double[0]);
        /// <summary>
        /// When set, the Android back-end adds a line back to the first point.
        /// </summary>
        public bool isClosed { get; set; }

        /// <summary> Appends the points with the given x and y coordinates to the polyline. </summary>
        public void AddLines(Vector x, Vector y)
        {
            // New arrays are built, so a Vector taken from X or Y earlier keeps its old values.
            X = new Vector(System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Concat(X.values, x.values)));
            Y = new Vector(System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Concat(Y.values, y.values)));
        }

        public FillMode FillMode { get; set; } = FillMode.Alternate;

        public void AddLines(point[] points)
        {
            var n = X.Length;
            // The first n values are kept and points[i − n] fills the rest. Three old points plus
            // two new give length 5.
            X = new Vector(n + points.Length, i => i < n ? X[i] : points[i - n].X);
            Y = new Vector(n + points.Length, i => i < n ? Y[i] : points[i - n].Y);
        }
    }
}
