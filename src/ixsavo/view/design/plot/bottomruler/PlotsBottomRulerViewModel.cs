/*
 * Values the bottom ruler draws: range ends in diagram units, their labels, outermost labels,
 * caption and scale mode.
 */
namespace ixsavo.view.design.plot.bottomruler
{
    class PlotsBottomRulerViewModel
    {
        public double interpolatedLeft;
        public double interpolatedRight;

        public string leftLabel { get; set; }
        public string rightLabel { get; set; }
        public string leftMostLabel { get; set; }
        public string rightMostLabel { get; set; }
        public bool displayAboluteScale { get; set; }
        public string leftCaption { get; set; }
    }
}
