/*
 * Derives the allowed shear for a section: preCalc settles the safety factor and stiffener
 * spacing, then maybeLimits applies that factor to the nominal strengths and spreads the result as
 * a flat line over the spans.
 */
using ixtaro.numerics;
using ixsavo.model.calculation;
using ixsavo.model.design;
using ixsavo.model.limits;
using ixsavo.model.solver;
using ixsavo.model.strength;
using ixsavo.steelaisc.shear;

namespace ixsavo.model.limitplots {
	static class ShearLimit {
		/// <summary>
		/// The safety factor falls back to Shear.shearOmega when limits leave it null; stiffener
		/// spacing is offered only when a suggestion exists, and then the user's value wins over
		/// the suggestion.
		/// </summary>
		public static shear_params preCalc(section_properties profile, limits_model limits) {
			var suggestedStiffenerSpacing = profile != null ? G2.suggestedStiffenerSpacing(profile) : null;
			var displayInput = suggestedStiffenerSpacing != null;
			return new shear_params {
				safetyFactor = (double?)limits.shearSafetyFactor ?? Shear.shearOmega(profile),
				stiffenerSpacing = !displayInput ? null : (double?)limits.transverseStiffenerSpacing ?? suggestedStiffenerSpacing,
				displayStiffenerSpacing = displayInput
			};
		}

		public static shear_limit maybeLimits(section_properties profile, span_description[] partitioned, double? Lv, shear_params shear) {
			var nominalStrengths = Shear.nominalShearStrength(profile, Lv, shear.stiffenerSpacing);
			var strengths = new shear_strength {
				shear = nominalStrengths.shear?.withSafetyFactor(shear.safetyFactor),
				websWithoutTensionFieldAction = nominalStrengths.websWithoutTensionFieldAction?.withSafetyFactor(shear.safetyFactor),
				interiorWebPanelsWithFieldAction = nominalStrengths.interiorWebPanelsWithFieldAction?.withSafetyFactor(shear.safetyFactor),
			};
			// Only the shear component sets the limit; the other two are kept in allowedBreakdown.
			// Since the value is non-null past this check, maybeFlatLine returns a pair, so .Value
			// below has a value.
			var limitValue = min(strengths);
			if (limitValue == null) return null;
			var flatLineModel = LimitPlots.maybeFlatLine(partitioned, (NumericValue)limitValue.Value);
			return new shear_limit {
				allowed = (NumericValue?)min(strengths),
				allowedVector = flatLineModel.Value.Item2,
				allowedBySpan = flatLineModel.Value.Item1,
				allowedBreakdown = strengths
			};
		}

		public static double? min(shear_strength strengths) {
			return strengths.shear?.value;
		}
	}
}
