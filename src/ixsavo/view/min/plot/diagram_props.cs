using ixtaro.numerics;

namespace ixsavo.view.min.plot
{
    /// <summary>
    /// What one diagram of the results shows: the plot (and a second one, as the min of an envelope), its
    /// positive and negative limits with the ratios of the checks behind them, and how it is drawn.
    /// </summary>
    struct diagram_props
    {
        public NumericVector x;
        public NumericVector y;
        public NumericVector y2;
        public string semantic;
        public bool display;
        public NumericVector limit;
        public NumericVector limitNeg;
        /// <summary>
        /// Both null or 0 shows both limit lines; otherwise each line needs its own ratio above
        /// 0.5.
        /// </summary>
        public double? limitCheck;
        public double? limitCheckNeg;
        public bool disableLimitLines;
        public bool inverted;
        public double? absArrow;
        /// <summary>
        /// When set, replaces the joint range of the plots and limits.
        /// </summary>
        public (double ymin, double ymax)? rangeY;
    }
}
