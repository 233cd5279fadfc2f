using jalrofen.vectors;

namespace frame.model.api {
    /// <summary> The deflection of a frame beam along it, across (x) and along (y) the frame's axes. </summary>
    internal struct frame_beam_plots {
        public Vector deflectionX { get; set; }
        public Vector deflectionY { get; set; }
    }
}
