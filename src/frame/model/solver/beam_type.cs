using ixtaro.frame.model;

namespace frame.model.solver {
    /// <summary>
    /// What a beam of the frame carries into its own stiffness set-up: whether it is the last beam
    /// (its end spring is counted), its loads and its end nodes.
    /// </summary>
    internal struct beam_type {
        public bool isLast { get; set; }
        public FrameLoad[] loads { get; set; }
        public node node0 { get; set; }
        public node node1 { get; set; }
    }
}
