/*
 * Forwards edits of a stored design to DesignFileEditService: committing and saving a design with
 * its section, and setting its cross-section, material or formatting by design id. Each call takes
 * the user context and passes its arguments on unchanged.
 */
using beamer.model.material;
using beamer.model.shape;
using jalrofen.app;
using jalrofen.config;
using ixsavo.api;
using ixsavo.model.design;

namespace ixsavo.view.client;

internal static class DesignFileEditClient
{
    public static (BeamAnalysisModel, PersistedCrossSectionModel) mutateCommitAndSave(string collection, BeamAnalysisModel design, PersistedCrossSectionModel maybeCrossSectionModel, user_context userContext)
    {
        return DesignFileEditService.mutateCommitAndSave(collection, design, maybeCrossSectionModel, userContext);
    }

    public static void setCrossSection(user_context userContext, (string, string) designId, ShapeInfo shape, int degreesClockwise)
    {
        DesignFileEditService.setCrossSection(userContext, designId, shape, degreesClockwise);
    }

    /// <summary>
    /// Returns the pair of strings the service gives back for the section made from the template.
    /// </summary>
    public static (string, string) setCrossSectionFromTemplate(user_context userContext, (string, string) designId, string renderHint)
    {
        return DesignFileEditService.setCrossSectionFromTemplate(userContext, designId, renderHint);
    }

    public static void setMaterial(user_context userContext, (string, string) designId, material_db_record material)
    {
        DesignFileEditService.setMaterial(userContext, designId, material);
    }

    /// <summary>
    /// notation and flipMoment may be null; the updated design that the service returns is passed
    /// back to the caller.
    /// </summary>
    public static BeamAnalysisModel setFormatting(user_context userContext, (string, string) designId, LightweightUserUnitsFacade units, number_display_formatting? notation, bool? flipMoment)
    {
        return DesignFileEditService.setFormatting(userContext, designId, units, notation, flipMoment);
    }
}
