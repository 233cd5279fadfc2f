using ixtaro.frame.model;
using ixtaro.frame.solver;
using ixtaro.numerics;

namespace frame.model.solver {
    /// <summary>
    /// A beam of the frame between node0 and node1 (indices into frame_input.nodes).
    /// A hinge at an end releases the bending moment there; spring1/spring2 are end springs.
    /// </summary>
    internal struct beam_input {
        public NumericValue E { get; set; }
        public NumericValue I { get; set; }
        public NumericValue area { get; set; }
        public NumericValue? shearArea { get; set; }
        public NumericValue? modulusG { get; set; }
        public int node0 { get; set; }
        public int node1 { get; set; }
        public bool hinge0 { get; set; }
        public bool hinge1 { get; set; }
        public NumericValue? spring1 { get; set; }
        public NumericValue? spring2 { get; set; }

        public beam_computed calculateValues(node[] nodes) {
            // node0 and node1 must be valid indices into nodes.
            return beam_solver_calculation.computeProperties(in nodes[node0], in nodes[node1]);
        }
    }
}
