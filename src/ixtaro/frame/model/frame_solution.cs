using frame.model.solver;

namespace ixtaro.frame.model {
    /// <summary> The solved frame: reactions and displacements of each node, end forces of each beam. </summary>
    internal struct frame_solution {
        public node_solution[] nodes { get; set; }
        public beam_solution[] beams { get; set; }
    }
}
