/*
 * Computes the allowed tensile value for a section as the smaller of the yielding and rupture
 * strengths after their safety factors, drawn as a flat line over the spans.
 */
using jalrofen.util.collections;
using ixtaro.numerics;
using ixsavo.model.calculation;
using ixsavo.model.design;
using ixsavo.model.limits;
using ixsavo.model.strength;
using ixsavo.steelaisc.tension;

namespace ixsavo.model.limitplots {
	static class TensionLimit {
		public const double defaultEffectiveNetAreaFactor = .75;

		/// <summary>
		/// Each parameter falls back to its constant when the limits model leaves it null.
		/// </summary>
		public static tension_params preCalc(limits_model model) {
			return new tension_params {
				yieldingSafetyFactor = (double?)model.tensionYieldingSafetyFactor ?? 1.67,
				ruptureSafetyFactor = (double?)model.tensionRuptureSafetyFactor ?? 2.0,
				effectiveNetAreaFactor = (double?)model.effectiveNetAreaFactor ?? defaultEffectiveNetAreaFactor
			};
		}

		public static tension_limit maybeLimits(section_properties profile, span_description[] partitioned, tension_params tension) {
			var nominalStrengths = Tension.tensileStrength(profile, tension.effectiveNetAreaFactor);
			var strengths = new tension_strength {
				yielding = nominalStrengths.yielding?.withSafetyFactor(tension.yieldingSafetyFactor),
				rupture = nominalStrengths.rupture?.withSafetyFactor(tension.ruptureSafetyFactor)
			};
			// Nulls are dropped before taking the minimum, so one missing mode still gives a
			// limit; for example, yielding 300 and rupture 280 give 280. If both are missing, the
			// method returns null.
			var minimumTensileStrength = new[] { strengths.yielding?.value, strengths.rupture?.value }.notNull().min();
			if (minimumTensileStrength == null) return null;
			var flatLineModel = LimitPlots.maybeFlatLine(partitioned, (NumericValue?)minimumTensileStrength);
			return new tension_limit {
				allowedYielding = strengths.yielding?.value,
				allowedRupture = strengths.rupture?.value,
				allowed = minimumTensileStrength,
				allowedBySpan = flatLineModel?.Item1,
				allowedVector = flatLineModel?.Item2,
				allowedBreakdown = strengths
			};
		}
	}
}
