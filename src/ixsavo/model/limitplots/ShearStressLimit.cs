/*
 * Turns the material's shear strength, in default units, into a flat per-span limit line; with no
 * shear strength it returns null.
 */
using jalrofen.util.collections;
using ixtaro.numerics;
using ixsavo.model.calculation;
using ixsavo.model.design;
using ixsavo.model.limits;

namespace ixsavo.model.limitplots {
	static class ShearStressLimit {
		/// <summary>
		/// Also called averageShearStrengthAlongWebHeight.
		/// </summary>
		public static (NumericValue[], NumericVector)? maybeShearStrength(span_description[] partitioned, material_model material) {
			var value = material.shearStrength?.ValueInDefaultUnits;
			return LimitPlots.maybeFlatLine(partitioned, (NumericValue?)value);
		}
	}
}
