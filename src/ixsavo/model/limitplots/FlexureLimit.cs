/*
 * Computes the allowable bending moment for each span. preCalc gathers the safety factor,
 * lateral-torsional buckling data and unbraced length from the profile and limits. maybeLimits
 * runs eval for each span, reduces every limit state by the safety factor and takes the smallest.
 * It then expands these values into a plot vector with a matching span index per point, while eval
 * picks the strength formula by the profile's flexure case.
 */
#nullable enable

using System.Linq;

using jalrofen.util.collections;
using ixtaro.numerics;

using ixsavo.model.design;
using ixsavo.steelaisc;
using ixsavo.model.limits;
using ixsavo.model.strength;
using ixsavo.model.calculation;

namespace ixsavo.model.limitplots
{
    internal static class FlexureLimit
    {
        public static flexure_params preCalc(section_properties profile, limits_model limits, span_description[] spans)
        {
            // Without a profile there are no LTB data, so usesLTB is false and Mp_allowed and
            // Mr_allowed stay null.
            ltb? profileLtb = profile != null ? Flexure.ltb(profile) : null;
            double num = (double?)limits.flexureSafetyFactor ?? 1.67;
            // An explicit unbraced length wins, otherwise Lp from the LTB data is used. Mp and Mr
            // are divided by the safety factor, so Mp 300 with 1.67 gives about 179.6.
            return new flexure_params()
            {
                safetyFactor = num,
                ltb = profileLtb,
                unbracedLength = limits.unbracedLength.HasValue ? (double)limits.unbracedLength.GetValueOrDefault() : profileLtb?.Lp,
                maxSpanLength = spans.map<span_description, double>(a => a.spanLength.cleanValue()).max<double>(),
                usesUnbracedLength = profile != null && Flexure.usesUnbracedLength(profile),
                usesLTB = profileLtb != null,
                Mp_allowed = profileLtb != null ? new double?(profileLtb.Mp / num) : new double?(),
                Mr_allowed = profileLtb != null ? new double?(profileLtb.Mr / num) : new double?()
            };
        }

        public static flexure_limit? maybeLimits(section_properties profile, span_description[] spans, flexure_params flexure)
        {
            flexure_strength?[] nominalBySpan = spans.map<span_description, flexure_strength?>(span =>
            {
                // preCalc does not assign Cb; whenever it is null, eval treats it as 1.0.
                double cleanValue = span.spanLength.cleanValue();
                return FlexureLimit.eval(profile, cleanValue, flexure.ltb, flexure.unbracedLength, flexure.Cb);
            }).toArray();
            // A single span with no strength, or with no valued limit state, discards the whole
            // result. This also guarantees that the later a! and min(a).Value hold values.
            if (nominalBySpan.any<flexure_strength?>(a => a == null || !FlexureLimit.min(a).HasValue))
                return null;
            double safetyFactor = flexure.safetyFactor;
            // Each limit state is reduced separately, so the breakdown keeps allowable values for
            // every mode and not only the governing one.
            flexure_strength[] allowedBreakdownBySpan = nominalBySpan.map<flexure_strength?, flexure_strength>(a => new flexure_strength()
            {
                yielding = a!.yielding?.withSafetyFactor(safetyFactor),
                lateralTorsionalBuckling = a.lateralTorsionalBuckling?.withSafetyFactor(safetyFactor),
                localBuckling = a.localBuckling?.withSafetyFactor(safetyFactor),
                flangeLocalBuckling = a.flangeLocalBuckling?.withSafetyFactor(safetyFactor),
                compressionFlangeLocalBuckling = a.compressionFlangeLocalBuckling?.withSafetyFactor(safetyFactor),
                webLocalBuckling = a.webLocalBuckling?.withSafetyFactor(safetyFactor),
                compressionStemLocalBuckling = a.compressionStemLocalBuckling?.withSafetyFactor(safetyFactor),
                compressionFlangeYielding = a.compressionFlangeYielding?.withSafetyFactor(safetyFactor),
                tensionFlangeYielding = a.tensionFlangeYielding?.withSafetyFactor(safetyFactor),
                legLocalBuckling = a.legLocalBuckling?.withSafetyFactor(safetyFactor)
            }).toArray();
            // The governing allowable for each span is the smallest of its reduced modes.
            NumericValue[] array = allowedBreakdownBySpan.map<flexure_strength, NumericValue>(a => FlexureLimit.min(a).Value.approx()).toArray();
            // allowedPlot and spanIndex are built from the same dataPointCount sequence, so plot
            // entry i belongs to span spanIndex[i]. For example, counts 3 and 2 give indexes
            // 0,0,0,1,1.
            return new flexure_limit()
            {
                allowedPlot = NumericVector.Join(spans.map<span_description, NumericVector>((a, index) => NumericVector.ofSize(a.dataPointCount).withValue(array[index])).toArray()),
                allowedBySpan = array,
                allowedBreakdownBySpan = allowedBreakdownBySpan,
                spanIndex = spans.flatMap<span_description, int>((a, index) => Enumerable.Repeat(index, a.dataPointCount)).toArray()
            };
        }

        public static flexure_strength? eval(section_properties profile, double spanLength, ltb? ltb, double? _unbracedLength, double? Cb)
        {
            // A null unbraced length treats the span as unbraced over its full length.
            double unbracedLength = _unbracedLength ?? spanLength;
            flexure_cases? flexureCase = Flexure.determineCase(profile);
            // A profile with no determined case, or a case not listed below, returns null.
            if (flexureCase.HasValue)
            {
                switch (flexureCase.GetValueOrDefault())
                {
                    // These cases need both LTB data and Cb, and they give null when no LTB data
                    // exist.
                    case flexure_cases.F2:
                    case flexure_cases.F3:
                    case flexure_cases.F7_rectangular_pipe:
                        if (ltb == null)
                            return null;
                        double _Cb = Cb ?? 1.0;
                        return Flexure.nominalFlexuralStrength_Mn(profile, _Cb, unbracedLength, ltb);
                    // Bars and rounds use the unbraced length and Cb but no LTB data.
                    case flexure_cases.F11_bars_and_rounds:
                        double _Cb1 = Cb ?? 1.0;
                        return Flexure.nominalFlexuralStrength_Mn(profile, unbracedLength, _Cb1);
                    // These cases use the LTB data but not Cb.
                    case flexure_cases.F4:
                    case flexure_cases.F5:
                    case flexure_cases.F9_tees:
                    case flexure_cases.F10_single_angles:
                        if (ltb == null)
                            return null;
                        return Flexure.nominalFlexuralStrength_Mn(profile, unbracedLength, ltb);
                    // These cases depend only on the profile and ignore span length and bracing.
                    case flexure_cases.F6:
                    case flexure_cases.F8_round_hss:
                    case flexure_cases.F12:
                        return Flexure.nominalFlexuralStrength_Mn(profile);
                }
            }
            return null;
        }

        /// <summary>
        /// Absent modes are skipped, so yielding 200 and LTB 150 with all others null give 150.
        /// </summary>
        public static double? min(flexure_strength breakdown) => new double?[]
        {
            breakdown.yielding?.value,
            breakdown.lateralTorsionalBuckling?.value,
            breakdown.localBuckling?.value,
            breakdown.flangeLocalBuckling?.value,
            breakdown.compressionFlangeLocalBuckling?.value,
            breakdown.webLocalBuckling?.value,
            breakdown.compressionStemLocalBuckling?.value,
            breakdown.compressionFlangeYielding?.value,
            breakdown.tensionFlangeYielding?.value,
            breakdown.legLocalBuckling?.value
        }.flatMap<double>().min<double>();
    }
}
