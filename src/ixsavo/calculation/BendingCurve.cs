/*
 * Scales solver deflections so the bending curve fits the display, and collects end, minimum and
 * maximum deflections into a results summary.
 */
using jalrofen.app;
using jalrofen.vectors;
using ixtaro.numerics;
using ixsavo.model.solver;

namespace ixsavo.calculation;

/// Utilities to convert solver data for display.
internal static class BendingCurve
{
    public static Vector projectBendingCurveToScreen(Vector x, Vector deltas)
    {
        Vector.VectorAggregation aggregation = deltas.Aggregation;
        // The largest absolute deflection sets the scale so the biggest bend spans half a row
        // height; e.g. deltas from -0.02 to 0.01 with row height 40 give 20 / 0.02 = 1000. An
        // all-zero curve uses factor 1, avoiding division by zero, and the result is negated.
        double max = Vector.ofValues(new double[2]
        {
            aggregation.Max,
            aggregation.Min
        }).Abs.Max;
        double num1 = 0.5 * Presentation.Current.RowHeight;
        return (-(max == 0.0 ? 1.0 : num1 / max) * deltas);
    }

    public static results_summary generateResultsSummary(
        NumericVector deltas,
        Vector maybeBendingCurve)
    {
        // A missing bending curve is replaced by an empty vector before aggregating.
        NumericVector aggregation = deltas.Aggregation;
        return new results_summary()
        {
            leftDisplacementValue = deltas.First.cleanValue(),
            rightDisplacementValue = deltas.Last.cleanValue(),
            minDisplacementValue = aggregation.Min.cleanValue(),
            maxDisplacementValue = aggregation.Max.cleanValue(),
            bendingCurveMinMax = (maybeBendingCurve ?? new Vector()).Aggregation
        };
    }
}
