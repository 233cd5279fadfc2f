using frame.model.file;
using frame.service.api;
using jalrofen.app;
using ixsavo.model.design;

namespace ixsavo.view.client;

/// <summary> The beam screens' door to the frame a beam belongs to: the frame with its beams, or a beam with its frame. </summary>
internal static class FrameDesignLoadClientProxy
{
    public static FrameViewModel? maybeLoadFrameAndBeams(string collection, string id, string? maybeRevision, user_context userContext)
    {
        return FrameDesignLoadService.maybeLoadFrameAndBeams(collection, id, maybeRevision, userContext);
    }

    public static (BeamAnalysisFile, PersistedCrossSectionModel, FrameViewModel?)? maybeLoadBeamAndFrame(user_context userContext, (string, string) handle, string? maybeRevision, (string, string, string)? frameHandle = null)
    {
        return FrameBeamLoad.maybeLoadBeamAndFrame(userContext, handle, maybeRevision, frameHandle);
    }
}
