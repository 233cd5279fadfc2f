using frame.model.file;
using frame.service.api;
using jalrofen.app;

namespace frame.view.client;

/// <summary> The frame screens' door to packaging a frame design (with its beams and template beam) as one file. </summary>
internal static class FramePackageFileClient
{
    /// <summary>
    /// A null revision in handle is passed to the packager as given.
    /// </summary>
    public static DesignFilesPackage package(user_context userContext, (string collection, string id, string? revision) handle)
    {
        return FramePackageFile.package(userContext, handle);
    }
}
