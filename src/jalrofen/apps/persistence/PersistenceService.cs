/*
 * Declares document storage keyed by user context, collection path and id: storing and deleting,
 * loading one object, a revision or a whole collection, moving the head to a revision, and listing
 * keys.
 */
using jalrofen.app;
using ixsavo.model;

namespace jalrofen.apps.persistence
{
    /// <summary>
    /// Stores documents by collection and id: the head, the latest and every revision.
    /// </summary>
    internal interface PersistenceService
    {
        void configure(in string endpoint);

        /// <summary>
        /// By default a store is not remote and does write a revision.
        /// </summary>
        void storeObject(user_context context, string rawCollectionPath, PersistedModel obj, bool storeRemotely = false, bool writeRevision = true);

        void deleteObject(user_context context, string rawCollectionPath, string id);

        /// <summary>
        /// Both the revision and the result may be null.
        /// </summary>
        T? loadObject<T>(user_context context, string rawCollectionPath, string id, string? maybeRevision) where T : class, PersistedModel;

        (T, T)? loadHeadAndLatest<T>(user_context context, string rawCollectionPath, string id) where T : class, PersistedModel;

        void setHead(user_context context, string rawCollectionPath, string id, string revision);

        (string, long)[] listAllKeys(user_context context, string rawCollectionPath);

        T[] loadAllObjects<T>(user_context context, string rawCollectionPath) where T : class, PersistedModel;
    }
}
