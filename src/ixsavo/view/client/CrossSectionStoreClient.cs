/*
 * Lets the screens write a custom cross-section to a collection through CrossSectionStore.
 */
using jalrofen.app;
using ixsavo.dao;
using ixsavo.model.design;

namespace ixsavo.view.client;

internal static class CrossSectionStoreClient
{
    public static void save(string collection, PersistedCrossSectionModel section, user_context userContext)
    {
        CrossSectionStore.save(collection, section, userContext);
    }
}
