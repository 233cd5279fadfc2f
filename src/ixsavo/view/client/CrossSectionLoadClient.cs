/*
 * Lets the screens load a design's stored custom cross-section through BeamDesignLoad, which
 * returns null when the reference lacks an id or a revision.
 */
using jalrofen.app;
using ixsavo.dao;
using ixsavo.model.design;

namespace ixsavo.view.client;

internal static class CrossSectionLoadClient
{
    public static PersistedCrossSectionModel? maybeLoadCrossSection(string collection, user_context userContext, geometry_model crossSection)
    {
        return BeamDesignLoad.maybeLoadCrossSection(collection, userContext, crossSection);
    }
}
