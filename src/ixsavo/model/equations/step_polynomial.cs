using ixtaro.numerics;

namespace ixsavo.model.equations {
    /// <summary>
    /// A fifth-degree polynomial (coefficients of 1, x … x^5) valid on [left, right), or [left, right] when rightInclusive.
    /// </summary>
    internal struct step_polynomial {
        public NumericValue left { get; set; }
        public NumericValue right { get; set; }
        /// <summary>
        /// When this is false, a value exactly at right belongs to the next step, not this one.
        /// </summary>
        public bool rightInclusive { get; set; }
        public NumericValue[] coefficients { get; set; }
    }
}
