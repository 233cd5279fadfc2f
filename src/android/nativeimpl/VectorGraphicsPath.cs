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
    }
}
