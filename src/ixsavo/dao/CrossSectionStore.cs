using jalrofen.app;
using jalrofen.apps.persistence;
using ixsavo.model.design;

namespace ixsavo.dao
{
    /// <summary>
    /// Writes a design's custom cross-section to its collection ("{collection}/{design id}/cross-section").
    /// </summary>
    internal static class CrossSectionStore
    {
        public static void save(string collection, PersistedCrossSectionModel section, user_context userContext)
        {
            PersistenceServiceInstance.current.storeObject(userContext, collection, section, true);
        }
    }
}
