using ixtaro.numerics;

namespace frame.model.solver {
    internal struct node_solution {
        public node_reaction_results reactions { get; set; }

        /// <summary> x, y and rotation of the node. </summary>
        public NumericValue[] displacements { get; set; }
    }
}
