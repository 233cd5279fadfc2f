using ixtaro.numerics;

namespace frame.model.solver {
    /// <summary> Length and direction of a beam, from its end nodes. </summary>
    internal struct beam_computed {
        public NumericValue length { get; set; }
        public NumericValue cosinus { get; set; }
        public NumericValue sinus { get; set; }
    }
}
