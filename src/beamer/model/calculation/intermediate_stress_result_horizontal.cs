/*
 * Holds three scalar multipliers: maximum shear stress, and maximum bending stress at top and
 * bottom.
 */
using ixtaro.numerics;

namespace beamer.model.calculation {
	internal struct intermediate_stress_result_horizontal {
		public double maxShearStressMultiplier;
		public double maxBendingStressMultiplierTop;
		public double maxBendingStressMultiplierBottom;
	}
}
