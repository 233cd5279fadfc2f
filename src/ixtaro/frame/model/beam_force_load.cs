using frame.model.solver;
using ixtaro.numerics;

namespace ixtaro.frame.model {
    /// <summary> A point force at position (from node0); angle is measured from the beam axis. </summary>
    internal struct beam_force_load : FrameLoad {
        /// <summary>
        /// An angle of zero points the force along the beam.
        /// </summary>
        public NumericValue angle { get; set; }
        public NumericValue magnitude { get; set; }
        public NumericValue position { get; set; }
    }
}
