namespace frame.model.solver {
    /// <summary> A load on a beam of the frame: beam_force_load, beam_moment_load or beam_distributed_load. </summary>
    internal interface FrameLoad {
    }
}
