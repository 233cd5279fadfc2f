using frame.model.api;
using frame.model.file;
using ixsavo.view.beam.controller;

namespace frame.view.editor.view
{
    /// <summary>
    /// What the frame editor draws: the frame shown, the beam controller of each connection (by its id),
    /// and the last results of the solver with its message.
    /// </summary>
    internal record dom
    {
        public FrameViewModel model { get; set; }
        /// <summary>
        /// An array of pairs, so finding a connection's controller means scanning for its id; the
        /// type does not keep ids unique.
        /// </summary>
        public (string id, BeamInteractionController controller)[] beamControllers { get; set; }
        /// <summary>
        /// Nullable, so a dom can exist before the solver has produced any results.
        /// </summary>
        public frame_results? results { get; set; }
        public frame_solver_output_flags? message { get; set; }
    }
}
