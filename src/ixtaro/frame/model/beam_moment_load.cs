using frame.model.solver;
using ixtaro.numerics;

namespace ixtaro.frame.model {
    /// <summary> A point moment at position (from node0), in the sense of the node rotations. </summary>
    internal struct beam_moment_load : FrameLoad {
        /// <summary>
        /// Its sign follows the node rotations, the third value of each node.
        /// </summary>
        public NumericValue magnitude { get; set; }
        public NumericValue position { get; set; }
    }
}
