using frame.model.file;
using frame.service.api;
using jalrofen.app;

namespace frame.view.client;

/// <summary> The screens' door to importing a packaged design file (a beam or a frame design) into the stored designs. </summary>
internal static class PackageImportClient
{
    /// <summary>
    /// Passes the import service's result through unchanged, including a null result.
    /// </summary>
    public static (DesignFilesPackage package, bool supported)? importPackage(user_context userContext, byte[] bytes)
    {
        return PackageImportService.importPackage(userContext, bytes);
    }
}
