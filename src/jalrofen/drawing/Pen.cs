namespace jalrofen.drawing
{
    /// <summary>
    /// The colour and width that lines and outlines are stroked with.
    /// </summary>
    internal class Pen
    {
        public color Color;
        /// <summary>
        /// Logical units; the Android back-end multiplies this by the screen scale.
        /// </summary>
        public double Width;

        public Pen()
        {
        }

        /// <summary>
        /// The two arrays are shared with the source pen, not copied.
        /// </summary>
        public Pen(Pen pen)
        {
            Color = pen.Color;
            Width = pen.Width;
            LineJoin = pen.LineJoin;
            StartCap = pen.StartCap;
            EndCap = pen.EndCap;
            DashStyle = pen.DashStyle;
            DashLineLengths = pen.DashLineLengths;
            classes = pen.classes;
        }

        public Pen(color color, double width = 1)
        {
            Color = color;
            Width = width;
        }

        public LineJoin LineJoin = LineJoin.Round;
        public LineCap StartCap = LineCap.Round;
        public LineCap EndCap = LineCap.Round;
        public DashStyle DashStyle = DashStyle.Solid;
        public float[] DashLineLengths;

        /// <summary> The style classes of what the pen strokes, as a brush has them. </summary>
        public string[] classes;

        /// <summary>
        /// MemberwiseClone shares the arrays. Returning a new pen matters because the Android paint
        /// cache compares pens by reference, so a new pen is re-applied.
        /// </summary>
        public Pen WithColor(color color)
        {
            var pen = (Pen)MemberwiseClone();
            pen.Color = color;
            return pen;
        }

        /// <summary> A copy whose width is multiplied by the factor. </summary>
        public Pen Scaled(double factor)
        {
            var pen = (Pen)MemberwiseClone();
            pen.Width = Width * factor;
            return pen;
        }

        /// <summary> A copy of the given width. </summary>
        public Pen withThickness(double width)
        {
            var pen = (Pen)MemberwiseClone();
            pen.Width = width;
            return pen;
        }

        /// <summary> A copy with the given style classes. </summary>
        public Pen withClasses(string[] classes)
        {
            var pen = (Pen)MemberwiseClone();
            pen.classes = classes;
            return pen;
        }
    }
}
