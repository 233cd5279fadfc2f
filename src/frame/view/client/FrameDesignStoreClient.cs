using frame.model.file;
using frame.service.api;
using jalrofen.app;
using ixsavo.model.design;

namespace frame.view.client;

/// <summary> The frame editor's door to the frame store: frames and their beams committed and saved. </summary>
internal static class FrameDesignStoreClient
{
    public static FrameDesignFile? createNewFile(FrameDesignFile file, user_context userContext)
    {
        return FrameDesignStoreService.createNewFile(file, userContext);
    }

    /// <summary>
    /// A null result means nothing was committed. apply then keeps the uncommitted frame and pushes
    /// no undo entry.
    /// </summary>
    public static FrameDesignFile? tryCommitAndSave(string collection, FrameDesignFile file, user_context userContext)
    {
        return FrameDesignStoreService.tryCommitAndSave(collection, file, userContext);
    }

    /// <summary>
    /// Returns the saved beam. Its revision is what the caller copies onto the frame's connection.
    /// </summary>
    public static BeamAnalysisModel commitAndSave(string collection, string frameId, BeamAnalysisModel file, user_context userContext)
    {
        return FrameDesignStoreService.commitAndSave(collection, frameId, file, userContext);
    }
}
