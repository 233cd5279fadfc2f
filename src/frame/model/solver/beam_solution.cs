namespace frame.model.solver {
    /// <summary> A solved beam: the end forces at a (node0) and b (node1) in local coordinates. </summary>
    internal class beam_solution {
        public node_reaction_results a { get; set; }
        public node_reaction_results b { get; set; }
        public beam_computed computed { get; set; }
        public beam_deflection results { get; set; }
    }
}
