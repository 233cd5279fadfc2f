/*
 * Assembles the limit curves plotted for a beam. Flat per-span lines come from material strengths
 * and the deflection limit, vertical profiles run over the section depth y, and flexure, tension,
 * compression and shear limits come from the section. The helpers below turn one optional value
 * into a per-span array plus a joined vector, and the other limit classes reuse them.
 */
using System.Linq;
using jalrofen.system;
using jalrofen.util.collections;
using ixtaro.numerics;
using ixsavo.model.calculation;
using ixsavo.model.design;
using ixsavo.model.limitplots.vertical;
using ixsavo.model.limits;

namespace ixsavo.model.limitplots {
	/**
	 * The limit model for span plots is much more involved, in order to be able to determine
	 * the maximum tension / compression demand to check against limits.
	 */
	static class LimitPlots {
		public static limit_plot_vectors createLimitPlots(section_properties profile, span_description[] spans, NumericVector y,
															minimal_beam_setup_model model, tension_params tension, compression_params compression, shear_params shear,
															flexure_params flexure) {
			var deflectionLimitDenominator = model.limits.deflectionLimitDenominator;
			// A missing deflection denominator leaves the nullable pair at default, which is null,
			// so both displacement fields below come out null.
			var displacementYBySpan = deflectionLimitDenominator.HasValue
				? DeflectionLimit.deltaLimitBySpan((double)deflectionLimitDenominator.Value, spans)
				: default;
			var bendingStress = BendingStressLimit.maybeBendingStrength(spans, model.material);
			var negativeBendingStrength = BendingStressLimit.maybeNegativeBendingStrength(spans, model.material);
			var shearStress = ShearStressLimit.maybeShearStrength(spans, model.material);

			var verticalBendingStrength = BendingLimitYAxis.maybeVerticalPlots(y, model);
			var verticalShearStrength = ShearLimitYAxis.maybeVerticalPlot(y, model);

			// Section-based limits need both a profile and their own parameters; otherwise they
			// stay null and their calculators are never called. Each call goes through
			// ExceptionFlow.ui.maybe with its own tag string.
			var flexureLimit = profile != null && flexure != null ? ExceptionFlow.ui.maybe(() => FlexureLimit.maybeLimits(profile, spans, flexure), "lp-clp-flexure-43") : null;
			var tensionLimit = profile != null && tension != null ? ExceptionFlow.ui.maybe(() => TensionLimit.maybeLimits(profile, spans, tension), "lp-clp-tension-49") : null;
			var compressionLimit = profile != null && compression != null ? ExceptionFlow.ui.maybe(() =>
				CompressionLimit.maybeLimits(profile, spans, model.beamLength.ValueInDefaultUnits, compression),
				"lp-clp-compression-56"
				) : null;
			// Shear passes null for Lv, while compression gets the beam length in default units.
			var shearLimit = profile != null && shear != null ? ExceptionFlow.ui.maybe(() => ShearLimit.maybeLimits(profile, spans, null, shear), "lp-clp-shear-63") : null;
			return new limit_plot_vectors {
				displacementYBySpan = displacementYBySpan?.Item1,
				displacementY = displacementYBySpan?.Item2,
				shearStress = shearStress,
				bendingStress = bendingStress,
				negativeBendingStrength = negativeBendingStrength,
				verticalBendingTensionStrength = verticalBendingStrength.map2(a => a.Item1).SingleOrDefault(),
				verticalBendingCompressionStrength = verticalBendingStrength.map2(a => a.Item2).SingleOrDefault(),
				verticalShearStrength = verticalShearStrength,
				flexureLimit = flexureLimit,
				tensionLimit = tensionLimit,
				compressionLimit = compressionLimit,
				shearLimit = shearLimit
			};
		}


		internal static NumericVector maybeJoin(NumericVector[] v) {
			return v != null ? NumericVector.Join(v) : null;
		}

		/// <summary>
		/// Yields null when value is absent; otherwise each span gets the same value and a vector
		/// of its dataPointCount filled with it. Example: spans with 3 and 2 points and value 10
		/// give valuesBySpan [10, 10] and the two filled vectors joined.
		/// </summary>
		internal static (NumericValue[], NumericVector)? maybeFlatLine(span_description[] partitioned, NumericValue? value) {
			if (!value.HasValue) return null;
			var values =
				partitioned.map(a => (value.Value, NumericVector.ofSize(a.dataPointCount).withValue(value.Value))).toArray();
			var valuesBySpan = values.map(a => a.Item1).toArray();
			var vector = NumericVector.Join(values.map(a => a.Item2).toArray());
			return (valuesBySpan, vector);
		}
	}
}
