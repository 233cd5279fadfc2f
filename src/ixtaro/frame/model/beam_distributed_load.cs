using frame.model.solver;
using ixtaro.numerics;

namespace ixtaro.frame.model {
    /// <summary> A linearly varying load from position (magnitude) to position2 (magnitude2); angle from the beam axis. </summary>
    internal struct beam_distributed_load : FrameLoad {
        public NumericValue angle { get; set; }
        public NumericValue magnitude { get; set; }
        /// <summary>
        /// Applies at position2; equal magnitudes make the load uniform.
        /// </summary>
        public NumericValue magnitude2 { get; set; }
        public NumericValue position { get; set; }
        public NumericValue position2 { get; set; }
    }
}
