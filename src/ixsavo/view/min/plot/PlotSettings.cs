using jalrofen.drawing;

namespace ixsavo.view.min.plot
{
    /// <summary>
    /// How a plot draws its captions and the texture of arrows under its line, and the words after its values.
    /// </summary>
    class PlotSettings
    {
        public color captionColor { get; set; }
        public color subcaptionColor { get; set; }
        /// <summary>
        /// The texture settings are three separate flags: one gates the texture, and the other two
        /// name the positive and negative sides.
        /// </summary>
        public bool lineFillTextureEnabled { get; set; }
        public bool lineFillTexturePositive { get; set; }
        public bool lineFillTextureNegative { get; set; }
        public bool lineFillTextureArrowHeads { get; set; }
        /// <summary>
        /// Words shown after positive and negative values respectively.
        /// </summary>
        public string positiveSuffix { get; set; }
        public string negativeSuffix { get; set; }
    }
}
