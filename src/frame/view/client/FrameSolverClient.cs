using frame.model.api;
using frame.model.file;
using frame.service.api;
using ixsavo.model.design;

namespace frame.view.client;

/// <summary> The frame editor's door to the frame solver: the results of a frame and what to tell the user about them. </summary>
internal static class FrameSolverClient
{
    public static (frame_results? results, frame_solver_output_flags flags) solve(FrameDesignFile frame, (BeamAnalysisModel, PersistedCrossSectionModel?)[] beams)
    {
        // The adapter's first and last outputs are dropped; only the results and flags reach the
        // editor.
        var (_, results, flags, _) = FrameSolverAdapter.solve(frame, beams!);
        return (results, flags);
    }
}
