namespace jalrofen.drawing
{
    /// <summary>
    /// The native path that a <see cref="ComplexPath"/> replays its operations on.
    /// </summary>
    internal interface INativeComplexPathAdapter
    {
        void moveTo(double x, double y);
        void lineTo(double x, double y);
        /// <summary>
        /// Angles are in radians; clockwise picks the direction of the sweep from start to end.
        /// </summary>
        void addArc(double x, double y, double radius, double startAngle, double endAngle, bool clockwise);
    }
}
