/*
 * Unitless forces x, y and moment z at a beam end or node.
 */
using ixtaro.numerics;

namespace frame.model.solver {
    internal struct node_reaction_results {
        public NumericValue fx { get; set; }
        public NumericValue fy { get; set; }
        public NumericValue mz { get; set; }
    }
}
