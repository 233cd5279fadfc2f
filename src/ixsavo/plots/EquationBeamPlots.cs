/*
 * Turns sampled x positions into plot data for each sub-problem. partitionXValues splits one x
 * vector across the sub-problems. computePlots then splits each sub-problem's slice across that
 * sub-problem's equation partitions. It evaluates each partition's force, axial force, moment,
 * rotation, deflection and axial deflection coefficients on its own slice and joins the pieces
 * into one plot_segment. Entries of the two input arrays are matched by position, so they must
 * share order and length.
 */
using ixtaro.numerics;
using ixsavo.equations;
using ixsavo.model.equations;
using ixsavo.model.plots;
using ixsavo.model.solver;
using static jalrofen.util.collections.SystemCollectionsExtensions;

namespace ixsavo.plots
{
    internal static class EquationBeamPlots
    {
        /// <summary>
        /// The returned tuples take their equation_source from subProblemToEquations, not from
        /// partitioned, so a mismatched order would silently pair data with the wrong source.
        /// </summary>
        public static (equation_source, plot_segment)[] computePlots((equation_source, NumericVector)[] partitioned, (equation_source, EquationPartition[])[] subProblemToEquations)
        {
            (equation_source, plot_segment)[] ret = partitioned.map((a, index) =>
            {
                var segment = a.Item2;
                var equations = subProblemToEquations[index].Item2;
                var ranges = equations.map(eq => eq.toRange()).toArray();
                // plotRanges[j] is the part of this segment lying in ranges[j], so it shares the
                // index j with the equations evaluated below.
                var plotRanges = PlotSegments.createSubProblemPlotSegments(ranges, segment);
                var res = PlotSegments.concatenatePlotSegments(
                    equations.map((eq, j) =>
                    {
                        NumericVector x = plotRanges[j];
                        return new plot_segment
                        {
                            x = x,
                            forces = CoefficientEquationsUtils.evaluate(eq.aggregate.forceCoefficients, x),
                            forcesX = CoefficientEquationsUtils.evaluate(eq.aggregate.forceXCoefficients, x),
                            moments = CoefficientEquationsUtils.evaluate(eq.aggregate.momentCoefficients, x),
                            thetas = CoefficientEquationsUtils.evaluate(eq.aggregate.thetaCoefficients, x),
                            deltas = CoefficientEquationsUtils.evaluate(eq.aggregate.deltaCoefficients, x),
                            deltasX = CoefficientEquationsUtils.evaluate(eq.aggregate.deltaXCoefficients, x),
                        };
                    }).toArray());
                return new plot_segment
                {
                    x = res.X,
                    forces = res.Forces,
                    forcesX = res.ForcesX,
                    moments = res.Moments,
                    thetas = res.Thetas,
                    deltas = res.Deltas,
                    deltasX = res.DeltasX,
                };
            }).map((e, index) => (subProblemToEquations[index].Item1, e)).toArray();
            return ret;
        }

        public static (equation_source, NumericVector)[] partitionXValues(NumericVector x, equation_source[] subProblems)
        {
            // Result i pairs subProblems[i] with the part of x inside [left, right] of that
            // sub-problem.
            return PlotSegments.createSubProblemPlotSegments(subProblems.map(a => new Range { left = a.left, right = a.right }).toArray(), x)
                .map((a, i) => (subProblems[i], a)).toArray();
        }
    }
}
