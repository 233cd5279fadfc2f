namespace jalrofen.drawing
{
    /// <summary>
    /// A shape outline, built up by its subclasses and replayed on a graphics back-end.
    /// </summary>
    internal class GraphicsPath : IGraphicsPath
    {
        /// <summary>
        /// Points in drawing order; the Android back-end joins them with straight lines.
        /// </summary>
        public System.Collections.Generic.List<point> points { get; } = new System.Collections.Generic.List<point>();
        public bool isClosed { get; set; }
        public FillMode FillMode { get; set; } = FillMode.Alternate;

        /// <summary>
        /// Appends, so repeated calls extend one polyline.
        /// </summary>
        public void AddLines(params point[] points) => this.points.AddRange(points);

        public void CloseFigure() => isClosed = true;
    }
}
