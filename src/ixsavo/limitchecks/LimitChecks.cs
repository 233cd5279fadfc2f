/*
 * Computes load utilisation ratios from a member's shear, moment, deflection and axial-force
 * plots. limitRatios checks a result only when its output flag is set and its plot exists. It
 * builds per-span deflection ratios with their status. It passes each whole plot and its limit to
 * one of the findMaxRatio overloads, which pick the governing point.
 */
using jalrofen.util.collections;
using ixtaro.numerics;
using ixsavo.model.calculation;
using ixsavo.model.limits;
using ixsavo.model.plots;
using ixsavo.model.solver;
using ixsavo.view.min.diagrams.model;

namespace ixsavo.limitchecks
{
    static class LimitChecks
    {
        public static load_ratios limitRatios(
            shear_moment_deflection_plots resultants,
            span_description[] resultantsBySpan,
            solver_output_flags outputFlags,
            limit_plot_vectors limits)
        {
            // There is one entry per span description, and the limit and status are read at the
            // same span index. Each span's plots must hold a value, because Value is read
            // directly.
            var displacementBySpan = outputFlags.displayDeflectionResults &&
                limits.displacementYBySpan != null
                ? resultantsBySpan.map((a, index) =>
                {
                    var A = a.plots.Value.deltas.SignedMaxAbs.Abs();
                    var B = limits.displacementYBySpan[index].limit;
                    var limit = (A, B, ratio: A / B, limits.displacementYBySpan[index].status);
                    return limit;
                }).toArray()
                : null;
            return new load_ratios
            {
                deflectionBySpan = displacementBySpan,
                deflection = outputFlags.displayDeflectionResults &&
                            resultants.Deltas != null
                    ? findMaxRatio(resultants.Deltas, limits.displacementY)
                    : (limiting_ratio?) null,
                flexure = outputFlags.displayMoment && resultants.Moments != null
                    ? findMaxRatio(resultants.Moments, limits.flexureLimit)
                    : (flexure_limiting_ratio_values?)null,
                shear = outputFlags.displayShear && resultants.Forces != null
                    ? findMaxRatio(resultants.Forces, limits.shearLimit?.allowed)
                    : (limiting_ratio?)null,
                tensile = outputFlags.displayTensile && resultants.ForcesX != null
                    ? findMaxRatio(CheckHelpers.negatives(resultants.ForcesX).Abs(), limits.tensionLimit?.allowed)
                    : (limiting_ratio?) null,
                compressive = outputFlags.displayTensile && resultants.ForcesX != null
                    ? findMaxRatio(CheckHelpers.positives(resultants.ForcesX), limits.compressionLimit?.allowed)
                    : (limiting_ratio?) null,
            };
        }

        /// <summary>
        /// Scans every point. The ranking value is the magnitude of a/b where a limit exists at
        /// that point, and the magnitude of a where it does not. A point replaces the best only
        /// when its ranking value is strictly higher, so ties keep the earliest. For example, A =
        /// [2, -6, 3] with B = [4, 10, 5] gives 0.5, 0.6, 0.6 and selects the second point, with
        /// maxAbsolute 6 and limit 10. An empty A returns the default value.
        /// </summary>
        private static limiting_ratio findMaxRatio(NumericVector A, NumericVector B)
        {
            var Avals = A.Values;
            var Bvals = B?.Values;
            NumericValue? result = null;
            limiting_ratio r = default;
            for (int i = 0; i < Avals.Length; i++)
            {
                var a = Avals[i];
                var b = Bvals?[i];
                var aroundB = b == null ? (NumericValue?) null : a / b.Value;
                var absoluteRatio = aroundB?.Abs();
                // With no limit, the stored ratio stays null, though the magnitude still ranks the
                // point.
                var ratio = absoluteRatio ?? a.Abs();
                if (result != null && !(ratio > result)) continue;
                result = ratio;
                r = new limiting_ratio
                {
                    ratio = absoluteRatio,
                    maxAbsolute = a.Abs(),
                    limit = b,
                };
            }
            return r;
        }
        /// <summary>
        /// Same scan as above, with one limit applied to every point.
        /// </summary>
        private static limiting_ratio findMaxRatio(NumericVector A, NumericValue? b)
        {
            var Avals = A.Values;
            NumericValue? result = null;
            limiting_ratio r = default;
            foreach (var a in Avals)
            {
                var aroundB = b == null ? (NumericValue?) null : a / b.Value;
                var absoluteRatio = aroundB?.Abs();
                var ratio = absoluteRatio ?? a.Abs();
                if (result != null && !(ratio > result)) continue;
                result = ratio;
                r = new limiting_ratio
                {
                    ratio = absoluteRatio,
                    maxAbsolute = a.Abs(),
                    limit = b,
                };
            }
            return r;
        }
        /// <summary>
        /// Same scan against the per-point allowed plot. It also records the allowed breakdown of
        /// the span that spanIndex maps the chosen point to.
        /// </summary>
        private static flexure_limiting_ratio_values findMaxRatio(NumericVector A, flexure_limit B)
        {
            var Avals = A.Values;
            var Bvals = B?.allowedPlot.Values;
            NumericValue? result = null;
            flexure_limiting_ratio_values r = default;
            for (int i = 0; i < Avals.Length; i++)
            {
                var a = Avals[i];
                var b = Bvals?[i];
                var aroundB = b == null ? (NumericValue?) null : a / b.Value;
                var absoluteRatio = aroundB?.Abs();
                var ratio = absoluteRatio ?? a.Abs();
                if (result != null && !(ratio > result)) continue;
                result = ratio;
                r = new flexure_limiting_ratio_values
                {
                    ratio = absoluteRatio,
                    maxAbsolute = a.Abs(),
                    allowed = b,
                    allowedBreakdown = B?.allowedBreakdownBySpan[B.spanIndex[i]]
                };
            }
            return r;
        }
    }
}
