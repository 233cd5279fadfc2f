using System.Collections.Generic;
using frame.model.integration;
using ixtaro.numerics;
using ixsavo.model.design.loads;

namespace ixsavo.framebeam {
    /// <summary>
    /// What the frame gives one of its beams: the beam's length and angle from its end nodes, the end forces
    /// the frame puts on it (as loads on the beam), the frame's units and the beam's part of the frame solution.
    /// </summary>
    internal struct frame_beam_computed_props {
        public value_with_units beamLength { get; set; }
        public value_with_units beamAngle { get; set; }
        public LoadModel[]? reactions { get; set; }
        /// <summary>
        /// Keyed by unit semantic; the beam's length and angle are converted with its "length" and
        /// "angle" entries.
        /// </summary>
        public Dictionary<string, unit_info> units { get; set; }
        public frame_beam_solver_integration solution { get; set; }
    }
}
