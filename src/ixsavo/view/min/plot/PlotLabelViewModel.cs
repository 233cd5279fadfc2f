using beamer.common.render;
using jalrofen.drawing;
using jalrofen.vectors;

namespace ixsavo.view.min.plot
{
    /// <summary>
    /// A value label of a plot: its text, the frame it was laid out in and the point of the plot it marks.
    /// </summary>
    class PlotLabelViewModel
    {
        public string Text;
        /// <summary>
        /// The frame is where the text was laid out; screenPoint is the point of the plot the label
        /// marks.
        /// </summary>
        public rectangle frame;
        public bool isZero;
        public Vector screenPoint;
        public label_settings labelSettings;
        public bool layoutOnTop;
    }
}
