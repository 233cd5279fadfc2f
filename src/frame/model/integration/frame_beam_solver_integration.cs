using frame.model.api;
using frame.model.solver;

namespace frame.model.integration {
    /// <summary>
    /// A beam of a frame as the beam analysis sees it: the frame solver's flags, the beam's input, loads and
    /// solved end forces, and the effective length factors of its bracing (in plane, out of plane).
    /// </summary>
    internal struct frame_beam_solver_integration {
        public frame_solver_output_flags flags { get; set; }
        public double beamLength { get; set; }
        public beam_solution? beamResults { get; set; }
        public beam_input beam { get; set; }
        public FrameLoad[] beamLoads { get; set; }
        public (double? inPlane, double? outOfPlane) compressionEffectiveLengthFactorK { get; set; }
    }
}
