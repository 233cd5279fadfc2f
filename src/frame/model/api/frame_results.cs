using ixtaro.numerics;

namespace frame.model.api {
    /// <summary>
    /// The solved frame as the editor shows it: each node's reactions (with units) and displacements (x, y,
    /// rotation), and each beam's end forces as loads on the beam and its plots where they were computed.
    /// </summary>
    internal struct frame_results {
        public (string id, node_reaction_results_with_units reactions, NumericValue[] displacements)[] nodes { get; set; }
        public (string id, beam_reaction_results results, frame_beam_plots? plots)[] beams { get; set; }
    }
}
