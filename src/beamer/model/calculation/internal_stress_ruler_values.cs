/*
 * Holds x positions with shear stress and top and bottom bending stress vectors for a stress
 * ruler.
 */
using ixtaro.numerics;
namespace beamer.model.calculation {
	internal struct internal_stress_ruler_values {
		public NumericVector x;
		public NumericVector shearStress;
		public NumericVector bendingStressTop;
		public NumericVector bendingStressBottom;
	}
}
