/*
 * Holds a cross-section axis together with shear and bending stress multiplier vectors.
 */
using jalrofen.vectors;
using ixtaro.numerics;
namespace beamer.model.calculation {
	internal struct intermediate_stress_result_vertical {
		public NumericVector crossSectionAxis;
		public Vector shearStressMultiplier;
		public Vector bendingStressMultiplier;
	}
}
