using jalrofen.app;
using jalrofen.apps.persistence;
using ixsavo.model.design;

namespace ixsavo.dao
{
    /// <summary>
    /// Writes beam designs to a collection of the app's persistence (the revision already committed).
    /// </summary>
    internal static class BeamDesignStore
    {
        public static void save(string collection, BeamAnalysisModel design, user_context userContext)
        {
            PersistenceServiceInstance.current.storeObject(userContext, collection, design, true);
        }

        public static void delete(string collection, string id, user_context userContext)
        {
            PersistenceServiceInstance.current.deleteObject(userContext, collection, id);
        }
    }
}
