/*
 * Forwards the screens' design file actions to DesignFileService: saving a new design, uploading
 * and exporting a revision, deleting, copying, and creating blank or template designs. Upload and
 * PDF export return tasks that complete later; the other calls return their results directly.
 */
using System;
using System.Threading.Tasks;
using jalrofen.app;
using ixsavo.api;
using ixsavo.model.design;

namespace ixsavo.view.client;

/// <summary>
/// The screens' door to the beam design files: new designs and templates (not reusable, with the library
/// section), saving, copying, deleting, uploading and exporting.
/// </summary>
internal static class DesignFileClient
{
    public static BeamAnalysisModel saveNewBeamAnalyisisFile(BeamAnalysisModel model, user_context userContext)
    {
        return DesignFileService.saveNewBeamAnalyisisFile(model, userContext);
    }

    public static Task<string> upload((string, string) handle, string revision, user_context user)
    {
        return DesignFileService.upload(handle, revision, user);
    }

    public static Task<byte[]> exportToPdf((string, string) handle, string revision, user_context user)
    {
        return DesignFileService.exportToPdf(handle, revision, user);
    }

    public static void deleteFile(string collection, string id, user_context userContext)
    {
        DesignFileService.deleteFile(collection, id, userContext);
    }

    /// <summary>
    /// Reads from the beam-analysis collection and copies into the same collection. Returns the
    /// design and the cross-section model that the service gives back.
    /// </summary>
    public static (BeamAnalysisModel, PersistedCrossSectionModel) copyFile(string id, user_context userContext)
    {
        return DesignFileService.copyFile(userContext, ("beam-analysis", id), "beam-analysis");
    }

    /// <summary>
    /// createBlankDesign, createTemplates and createRandomTemplate pass the same two flags to the
    /// service: false, then true.
    /// </summary>
    public static BeamAnalysisModel createBlankDesign()
    {
        return DesignFileService.createEmptySetup(false, true);
    }

    /// <summary>
    /// Templates come back as functions, so each design is built only when its function is called.
    /// </summary>
    public static Func<BeamAnalysisModel>[] createTemplates()
    {
        return DesignFileService.createTemplates(false, true);
    }

    public static BeamAnalysisModel createRandomTemplate()
    {
        return DesignFileService.createRandomTemplate(false, true);
    }
}
