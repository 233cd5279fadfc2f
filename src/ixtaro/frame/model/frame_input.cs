using frame.model.solver;

namespace ixtaro.frame.model {
    /// <summary>
    /// A plane frame for the stiffness solver: nodes, beams between them (by node index) and the loads of each beam.
    /// </summary>
    internal struct frame_input {
        public node[] nodes { get; set; }
        public beam_input[] beams { get; set; }

        /// <summary> Loads of each beam, in the beam's local coordinates; loads[i] belongs to beams[i]. </summary>
        public FrameLoad[][] loads { get; set; }

        public beam_type getBeamType(int index) {
            var beam = beams[index];
            return new beam_type {
                isLast = index == beams.Length - 1,
                loads = loads != null && index < loads.Length ? loads[index] ?? new FrameLoad[0] : new FrameLoad[0],
                node0 = nodes[beam.node0],
                node1 = nodes[beam.node1]
            };
        }
    }
}
