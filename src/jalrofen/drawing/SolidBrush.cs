namespace jalrofen.drawing
{
    /// <summary>
    /// Fills shapes and text with one colour.
    /// </summary>
    internal class SolidBrush : Brush
    {
        public color Color;

        public override string[] classes { get; set; }

        /// <summary>
        /// The colour struct is copied into the field.
        /// </summary>
        public SolidBrush(in color color)
        {
            Color = color;
        }
    }
}
