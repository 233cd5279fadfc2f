using ixtaro.numerics;

namespace frame.model.api {
    /// <summary> A support's reactions in the user's units; a component that is zero is left out (null). </summary>
    internal struct node_reaction_results_with_units {
        public value_with_units? fx { get; set; }
        public value_with_units? fy { get; set; }
        public value_with_units? mz { get; set; }
    }
}
