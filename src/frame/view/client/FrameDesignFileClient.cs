using System;
using frame.model.file;
using frame.service.api;
using jalrofen.app;

namespace frame.view.client;

/// <summary> The screens' door to the frame design files: templates, copying and deleting. </summary>
internal static class FrameDesignFileClient
{
    /// <summary>
    /// Each template comes with a factory, so a frame file is built only when that template is
    /// asked for.
    /// </summary>
    public static (string, Func<FrameDesignFile>)[] createTemplates()
    {
        return FrameDesignFileService.createTemplates();
    }

    public static FrameDesignFile copyFile(string id, user_context userContext)
    {
        // Copies always come from the "frame-design" collection, whatever collection the caller
        // works in.
        return FrameDesignFileService.copyFile("frame-design", id, userContext);
    }

    public static void deleteFile(string collection, string id, user_context userContext)
    {
        FrameDesignFileService.deleteFile(collection, id, userContext);
    }
}
