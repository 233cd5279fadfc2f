using ixtaro.numerics;
using ixsavo.model.plots;

namespace ixsavo.view.min.plot
{
    /// <summary>
    /// The part of a diagram past its limit, drawn over it in the warning colour.
    /// </summary>
    static class ExcessDiagramHelper
    {
        /// <summary>
        /// y where it passes the limit (above it for a positive limit, below it for a negative one), else zero;
        /// null where it nowhere does.
        /// </summary>
        public static plot_model? generateExcessDiagram(NumericVector x, NumericVector y, NumericVector limit, string semantic, bool positive)
        {
            // Points past the end of limit count as not past it, so a limit shorter than y is
            // never read out of range.
            var n = System.Math.Min(y.Length, limit.Length);
            // Sized to y, not to n, so the excess keeps every point of y and still lines up with
            // x.
            var excess = NumericVector.ofSize(y.Length);
            var any = false;
            for (int i = 0; i < y.Length; i++)
            {
                var past = i < n && (positive ? y[i] > limit[i] : y[i] < limit[i]);
                excess[i] = past ? y[i] : NumericValue.pure(0);
                any |= past;
            }
            return any ? new plot_model { x = x, y = excess, unitSemantic = semantic } : null;
        }
    }
}
