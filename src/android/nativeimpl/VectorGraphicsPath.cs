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
        public bool isClosed { get; set; }

        /// <summary> Appends the points with the given x and y coordinates to the polyline. </summary>
        public void AddLines(Vector x, Vector y)
        {
            X = new Vector(System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Concat(X.values, x.values)));
            Y = new Vector(System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Concat(Y.values, y.values)));
        }
    }
}
