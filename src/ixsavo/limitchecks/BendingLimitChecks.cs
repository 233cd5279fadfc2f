/*
 * Turns per-span longitudinal stress plots into utilisation ratios against per-span strength
 * limits. It checks tension and compression at the top and bottom fibres, and shear. bendingChecks
 * builds one array per check, and each entry pairs the governing stress with its limit and their
 * quotient. getMaxRatio then reduces each array to its governing span. A check whose stress plot
 * or limit is absent yields null both for its array and for its summary.
 */
using System.Linq;
using jalrofen.util.collections;
using ixtaro.numerics;
using ixsavo.model.limits;
using ixsavo.model.plots;
using ixsavo.view.min.diagrams.model;

namespace ixsavo.limitchecks
{
    static class BendingLimitChecks
    {
        public static stress_ratios bendingChecks(internal_stress_horizontal_plots stress, limit_plot_vectors limits)
        {
            // The limits are crossed over. Top tension and bottom compression use
            // negativeBendingStrength when it is set and fall back on bendingStress otherwise. Top
            // compression and bottom tension always use bendingStress.
            var topTensionStrengthBySpan       = limits.negativeBendingStrength?.Item1 ?? limits.bendingStress?.Item1;
            var topCompressionStrengthBySpan   = limits.bendingStress?.Item1;
            var bottomTensionStrengthBySpan    = limits.bendingStress?.Item1;
            var bottomCompressionStrengthBySpan = limits.negativeBendingStrength?.Item1 ?? limits.bendingStress?.Item1;
            // There is one entry per span of the stress plot, and the limit is read at the same
            // span index, so the limit array must hold at least as many spans as the stress plot.
            var bendingStrengthTensionTopBySpan = topTensionStrengthBySpan == null || stress.longitudinalBendingStressTopBySpan == null
                ? null
                : stress.longitudinalBendingStressTopBySpan.map((a, index) =>
                {
                    // Non-positive stresses are zeroed first, so A is the peak tensile stress in
                    // the span, or zero when the span has none.
                    var A = CheckHelpers.positives(a).SignedMaxAbs.Abs();
                    var limit = topTensionStrengthBySpan[index];
                    return (A, B: limit, ratio: A / limit);
                }).toArray();
            var bendingStrengthCompressionTopBySpan = topCompressionStrengthBySpan == null || stress.longitudinalBendingStressTopBySpan == null
                ? null
                : stress.longitudinalBendingStressTopBySpan.map((a, index) =>
                {
                    // Here positive stresses are zeroed instead, so A is the magnitude of the peak
                    // compressive stress; for example, stresses [-5, 2, -8] give 8.
                    var A = CheckHelpers.negatives(a).SignedMaxAbs.Abs();
                    var limit = topCompressionStrengthBySpan[index];
                    return (A, B: limit, ratio: A / limit);
                }).toArray();
            var bendingStrengthTensionBottomBySpan = bottomTensionStrengthBySpan == null || stress.longitudinalBendingStressBottomBySpan == null
                ? null
                : stress.longitudinalBendingStressBottomBySpan.map((a, index) =>
                {
                    var A = CheckHelpers.positives(a).SignedMaxAbs.Abs();
                    var limit = bottomTensionStrengthBySpan[index];
                    return (A, B: limit, ratio: A / limit);
                }).toArray();
            var bendingStrengthCompressionBottomBySpan = bottomCompressionStrengthBySpan == null || stress.longitudinalBendingStressBottomBySpan == null
                ? null
                : stress.longitudinalBendingStressBottomBySpan.map((a, index) =>
                {
                    var A = CheckHelpers.negatives(a).SignedMaxAbs.Abs();
                    var limit = bottomCompressionStrengthBySpan[index];
                    return (A, B: limit, ratio: A / limit);
                }).toArray();
            // Shear has no sign split: A is the largest stress magnitude of either sign in the
            // span.
            var shearStrengthBySpan =  !limits.shearStress.HasValue || stress.longitudinalShearStressBySpan == null
                ? null
                : stress.longitudinalShearStressBySpan.map((a, index) =>
                {
                    var A = a.SignedMaxAbs.Abs();
                    var limit = limits.shearStress.Value.Item1[index];
                    return (A, B: limit, ratio: A / limit);
                }).toArray();
            return new stress_ratios
            {
                bendingStrengthTensionTopBySpan = bendingStrengthTensionTopBySpan,
                bendingStrengthTensionTop = getMaxRatio(bendingStrengthTensionTopBySpan),
                bendingStrengthCompressionTopBySpan = bendingStrengthCompressionTopBySpan,
                bendingStrengthCompressionTop = getMaxRatio(bendingStrengthCompressionTopBySpan),
                bendingStrengthTensionBottomBySpan = bendingStrengthTensionBottomBySpan,
                bendingStrengthTensionBottom = getMaxRatio(bendingStrengthTensionBottomBySpan),
                bendingStrengthCompressionBottomBySpan = bendingStrengthCompressionBottomBySpan,
                bendingStrengthCompressionBottom = getMaxRatio(bendingStrengthCompressionBottomBySpan),
                shearStrengthBySpan = shearStrengthBySpan,
                shearStrength = getMaxRatio(shearStrengthBySpan)
            };
        }

        /// <summary>
        /// Picks the entry with the highest ratio as the governing one. OrderByDescending is a
        /// stable sort, so among equal ratios the earliest span wins; for example, ratios 0.4, 0.9,
        /// 0.9 select the second span.
        /// </summary>
        private static limiting_ratio? getMaxRatio((NumericValue A, NumericValue B, NumericValue ratio)[]? src)
        {
            if (src == null)
            {
                return null;
            }

            return src.OrderByDescending(a => a.ratio.cleanValue()).map(a => new limiting_ratio
            {
                maxAbsolute = a.A,
                limit = a.B,
                ratio = a.ratio
            }).first();
        }
    }
}
