using ixtaro.numerics;

namespace ixsavo.model.equations {
    /// <summary>
    /// The equations of the results on [left, right]: each a vector of the six coefficients of 1, x … x^5
    /// in absolute beam coordinates (null: zero). Equations on the same range add up.
    /// </summary>
    internal struct coefficient_equations {
        public NumericValue left { get; set; }
        public NumericValue right { get; set; }
        /// <summary>
        /// For example, coefficients (2, 3, 0, 0, 0, 0) give 2 + 3x, which is 14 at x = 4 in beam
        /// coordinates.
        /// </summary>
        public NumericVector? forceCoefficients { get; set; }
        public NumericVector? forceXCoefficients { get; set; }
        public NumericVector? momentCoefficients { get; set; }
        public NumericVector? thetaCoefficients { get; set; }
        public NumericVector? deltaCoefficients { get; set; }
        public NumericVector? deltaXCoefficients { get; set; }
    }
}
