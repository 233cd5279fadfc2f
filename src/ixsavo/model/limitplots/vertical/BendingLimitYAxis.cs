/*
 * Builds tension and compression stress limits at each depth y. Negative bending strength falls
 * back to bending strength; no bending strength or no y gives null.
 */
using jalrofen.util.collections;
using ixtaro.numerics;
using ixsavo.model.calculation;
using ixsavo.model.design;

namespace ixsavo.model.limitplots.vertical {
	static class BendingLimitYAxis {
		public static (NumericVector, NumericVector)? maybeVerticalPlots(NumericVector y, minimal_beam_setup_model model) {
			(double, double)? magnitudes = model.material.bendingStrength.HasValue
				? (model.material.bendingStrength.Value.ValueInDefaultUnits, (model.material.negativeBendingStrength ?? model.material.bendingStrength).Value.ValueInDefaultUnits)
				: ((double, double)?)null;
			if (y is null) return null;
			return magnitudes.map(a => {
				var f1 = NumericVector.ofSize(y.Length).withValue(a.Item1.approx());
				var f2 = NumericVector.ofSize(y.Length).withValue(a.Item2.approx());
				// Sign masks swap the two strengths: with y = [-2, 3] and strengths 250 and 200,
				// tension is [200, 250] and compression is [250, 200].
				var tensionStress = (y >= 0) * f1 + (y < 0) * f2;
				var compressionStress = (y >= 0) * f2 + (y < 0) * f1;
				return (tensionStress, compressionStress);
			});
		}
	}
}
