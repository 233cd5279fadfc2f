using frame.model.file;
using frame.service.api;
using jalrofen.app;
using ixsavo.model.design;

namespace frame.view.client;

/// <summary> The frame screens' door to the stored frame designs: a frame, a frame with its beams, its template beam, the list of frames. </summary>
internal static class FrameDesignLoadClient
{
    public static FrameDesignFile load(string collection, string id, string? maybeRevision, user_context userContext)
    {
        return FrameDesignLoadService.load(collection, id, maybeRevision, userContext);
    }

    /// <summary>
    /// A null result is passed through. FrameDesignViewController.load treats it as a failed load
    /// and leaves its model as it was.
    /// </summary>
    public static FrameViewModel? maybeLoadFrameAndBeams(string collection, string id, string? maybeRevision, user_context userContext)
    {
        return FrameDesignLoadService.maybeLoadFrameAndBeams(collection, id, maybeRevision, userContext);
    }

    /// <summary>
    /// The cross-section may be null. addConnection then keeps the template geometry's section
    /// reference as it is.
    /// </summary>
    public static (BeamAnalysisFile, PersistedCrossSectionModel?) loadTemplateBeam(string collection, string frameId, user_context userContext)
    {
        return FrameDesignLoadService.loadTemplateBeam(collection, frameId, userContext);
    }

    /// <summary>
    /// Returns an id and revision for each stored frame design.
    /// </summary>
    public static (string id, long revision)[] maybeLoadAllDesigns(user_context userContext)
    {
        return FrameDesignLoadService.maybeLoadAllDesigns(userContext);
    }
}
