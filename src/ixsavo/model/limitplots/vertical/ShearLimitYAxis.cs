/*
 * Fills a vector of y's length with the material's shear strength; the result is null when y or
 * the shear strength is missing.
 */
using System.Linq;
using jalrofen.util.collections;
using ixtaro.numerics;
using ixsavo.model.calculation;

namespace ixsavo.model.limitplots.vertical {
	static class ShearLimitYAxis {
		public static NumericVector maybeVerticalPlot(NumericVector y, minimal_beam_setup_model model) {
			return y is null ? null : model.material.shearStrength.map2(a =>
				NumericVector.ofSize(y.Length).withValue(a.ValueInDefaultUnits.approx())
				).FirstOrDefault();
		}
	}
}
