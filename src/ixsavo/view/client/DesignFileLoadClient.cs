/*
 * Lets the screens read designs through BeamDesignLoad. They can read one design by id and
 * optional revision, a design together with its custom section, or the ids and revisions of all
 * stored designs.
 */
using jalrofen.app;
using ixsavo.dao;
using ixsavo.model.design;

namespace ixsavo.view.client;

internal static class DesignFileLoadClient
{
    public static BeamAnalysisModel? maybeLoadBeamDesign(user_context userContext, (string, string) designId, string? maybeRevision = null)
    {
        return BeamDesignLoad.maybeLoadBeamDesign(userContext, designId, maybeRevision);
    }

    /// <summary>
    /// Reorders the arguments, because BeamDesignLoad takes the user context last.
    /// </summary>
    public static (BeamAnalysisFile, PersistedCrossSectionModel?)? maybeLoadBeamAndSection(user_context userContext, (string, string) designId, string? maybeRevision)
    {
        return BeamDesignLoad.maybeLoadBeamAndSection(designId, maybeRevision, userContext);
    }

    public static (string, long)[] maybeLoadAllDesigns(user_context userContext)
    {
        return BeamDesignLoad.maybeLoadAllDesigns(userContext);
    }
}
