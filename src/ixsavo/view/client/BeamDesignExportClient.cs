using frame.model.file;
using jalrofen.app;
using ixsavo.api;

namespace ixsavo.view.client;

/// <summary> The screens' door to exporting a beam design revision as a file package. </summary>
internal static class BeamDesignExportClient
{
    public static DesignFilesPackage exportFile(user_context userContext, (string, string, string) handle)
    {
        return BeamDesignExportService.exportFile(userContext, handle);
    }
}
