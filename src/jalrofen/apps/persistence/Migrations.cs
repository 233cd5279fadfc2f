/*
 * Performs two data moves for the persistence stores. Heads flagged isDeleted are moved into the
 * deleted store, but only while that store's directory does not exist yet. A head read by
 * AppPersistenceService is copied into the revision store when no revision file exists for it yet.
 * Both moves silence system exceptions.
 */
using System.IO;
using jalrofen.app;
using jalrofen.system;
using jalrofen.util;
using jalrofen.util.collections;
using jalrofen.util.logging;
using ixsavo.model;
using static jalrofen.apps.persistence.FileOps;

namespace jalrofen.apps.persistence {
    /// <summary>
    /// Minimal model used only to read the legacy isDeleted flag out of head files.
    /// </summary>
    internal class LegacyDeletableObject : PersistedModel {
        public bool isDeleted { get; set; }
        public string? version { get; set; }
        public string id { get; set; }
        public string? revision { get; set; }
        public string previous { get; set; }
        public long createdOn { get; set; }
        public long updatedOn { get; set; }
    }
    
    internal static class Migrations {

        public static void safeMigrateLegacyDeletedObjects(AppPersistenceService svc, user_context context, string rawCollectionPath)
            => ExceptionFlow.system.silence(() => migrateLegacyDeletedObjects(svc, context, rawCollectionPath));

        private static void migrateLegacyDeletedObjects(AppPersistenceService svc, user_context context, string rawCollectionPath) {
            // The existence of the deleted store directory serves as the completion marker;
            // moveHeadToDeletedStore creates it on its first move.
            if (Directory.Exists(getBasePath(AppPersistenceService.deletedHeadStore))) {
                return;
            }

            LegacyDeletableObject[] legacyDeleted = svc.loadAllObjects<LegacyDeletableObject>(context,rawCollectionPath)
                .filter(a => a.isDeleted)
                .toArray();

            Logger.info($"Migrating {legacyDeleted.Length} deleted files.");
            legacyDeleted.forEach(a => svc.moveHeadToDeletedStore(context, rawCollectionPath, a.id));
        }
        
        public static void lazyMigrateToRevisionDirectory(user_context context, string rawCollectionPath, string id, string headRevision) {
            string table = AppPersistenceService.getCollection(rawCollectionPath);

            string key = AppPersistenceService.iiPath(context) + table + "/" + id + "/revision/" + headRevision;
            string externalRevisionDir = AppPersistenceService.iiPath(context) + AppPersistenceService.removeRemote(rawCollectionPath)
                + "/" + id + "/revision/" + headRevision;
            
            // Proceeds only when a head revision is given and no file exists for it under either
            // revision key layout.
            if (!(headRevision != null && !(fileExists(AppPersistenceService.revisionStore(rawCollectionPath), key) ||
                                           fileExists(
                                               AppPersistenceService.revisionStore(rawCollectionPath),
                                               externalRevisionDir)))) {
                return;
            }

            Logger.debug("[persistence] Copy-on-read needed for " + table + "/" + id + "/" + headRevision);
            var headKey = AppPersistenceService.iiPath(context) + table + "/" + id;
            // The copy always goes to the full-path layout key, the one loadObject tries first.
            copyHeadToRevisionStore(rawCollectionPath, headKey, externalRevisionDir);
        }
        
        private static void copyHeadToRevisionStore(string rawCollectionPath, string headKey, string revisionKey) {
            var srcPath = Path.Combine(getBasePath(AppPersistenceService.headStore(rawCollectionPath)), headKey);
            var dstPath = Path.Combine(getBasePath(AppPersistenceService.revisionStore(rawCollectionPath)), revisionKey);

            ExceptionFlow.system.silence(() => {
                // Heads are stored plain and revisions compressed, so the text is read
                // uncompressed and written compressed.
                var obj = readString(srcPath, false);
                FileSystem.ensurePath(FileSystem.getDirectory(dstPath));
                writeString(dstPath, obj, true);
            });
        }
    }
}
