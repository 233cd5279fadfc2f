/*
 * Stores JSON-serialized models as files in two local stores: a head store with one uncompressed
 * current copy per id, and a revision store with gzip-compressed per-revision copies plus a
 * "latest" copy. Collection paths beginning with "external:" select separate ".external" stores,
 * and keys get an install-id directory prefix when the context has one. Writing a revision can
 * also queue an asynchronous remote post through a throttled queue, so configure must set the
 * endpoint first. Reads fall back from revision to head, reading a head lazily copies it into the
 * revision store through Migrations, and deleting moves the head file into a separate deleted
 * store.
 */
using System;
using System.IO;
using jalrofen.app;
using jalrofen.system;
using System.Linq;
using jalrofen.util;
using jalrofen.util.collections;
using jalrofen.util.net;
using ixsavo.model;
using static jalrofen.app.Platform;
using static jalrofen.apps.persistence.FileOps;
using static jalrofen.system.ExceptionFlow;

namespace jalrofen.apps.persistence
{
    internal class AppPersistenceService : PersistenceService
    {
        private const string _headStore = "local-store/1";
        internal const string deletedHeadStore = "local-store/1.deleted";
        private const string _revisionStore = "local-store/2";

        /// <summary>
        /// Remote posts run from this queue instead of on the caller's path; each queued action
        /// silences UI-level exceptions, so a failed post never reaches the caller of storeObject.
        /// </summary>
        private readonly QueuingCallbackThrottle executorQueue = new("app-persistence-throttle", 30);
        /// <summary>
        /// Read when a queued post runs, not when it is queued, because the lambda captures this; a
        /// later configure call therefore redirects posts still waiting in the queue.
        /// </summary>
        private string? endpoint;
        
        public void configure(in string endpoint) {
            this.endpoint = endpoint;
        }
        
        /// <summary>
        /// The public overload always writes the head, and writes the latest copy exactly when it
        /// writes a revision.
        /// </summary>
        public void storeObject(user_context context, string rawCollectionPath, PersistedModel obj, bool storeRemotely, bool writeRevision) 
            => storeObject(context, rawCollectionPath, obj, storeRemotely, writeRevision, true, writeRevision);

        /// <summary>
        /// Deletion moves the head file instead of erasing it, so the object stays readable in the
        /// deleted store.
        /// </summary>
        public void deleteObject(user_context context, string rawCollectionPath, string id)
            => moveHeadToDeletedStore(context, rawCollectionPath, id);

        private void storeObject(user_context context, string rawCollectionPath, PersistedModel obj, bool storeRemotely,
            bool writeRevision, bool writeHead, bool writeLatest) {
            
            // Serialized once; the same string goes to the head, revision, latest and remote
            // copies.
            string data = ISInstance.current.json(obj);
            
            string remoteKey;
            string collection = getCollection(rawCollectionPath);
            
            // HEAD
            if (writeHead) {
                // Head keys use only the collection name from getCollection, and the head file is
                // stored uncompressed.
                var key = iiPath(context) + collection + "/" + obj.id;
                var store = headStore(rawCollectionPath);
                writeStringToFile(store, key, data, false);    
            }
            
            // REVISION
            if (writeRevision) {
                // Revision keys use the whole raw path with "external:" stripped, not just the
                // collection name; for raw path "a/b", id "x", revision "3" and install id "X" the
                // key is "ii/X/a/b/x/revision/3", written compressed.
                string revisionKey = iiPath(context) + removeRemote(rawCollectionPath) + "/" + obj.id + "/revision/" + obj.revision;
                var store = revisionStore(rawCollectionPath);
                writeStringToFile(store, revisionKey, data, true);

                if (storeRemotely) {
                    // The remote key uses the collection name layout, unlike the local revision
                    // key above.
                    remoteKey = iiPath(context) + collection + "/" + obj.id + "/revision/" + obj.revision;
                    executorQueue.push((() => {
                        ExceptionFlow.ui.silence(() => {
                            AsyncClient.post(endpoint + "/" + remoteKey, data);
                        });
                    }));
                }
            }

            // LATEST
            if (writeLatest) {
                string latestKey = iiPath(context) + removeRemote(rawCollectionPath) + "/" + obj.id + "/latest";
                var store = revisionStore(rawCollectionPath);
                writeStringToFile(store, latestKey, data, true);
            }
        }

        public T? loadObject<T>(user_context context, string rawCollectionPath, string id, string? maybeRevision) where T : class, PersistedModel {
            string table = getCollection(rawCollectionPath);

            
            // With a revision given, the full-path revision key is tried first, then the
            // collection-name key, then the head; with no revision, only the head is read.
            T? value = 
                (maybeRevision == null ? null : tryReadObjectFromFile<T>(revisionStore(rawCollectionPath), iiPath(context) + removeRemote(rawCollectionPath) + "/" + id + "/revision/" + maybeRevision, true) ??
                tryReadObjectFromFile<T>(revisionStore(rawCollectionPath), iiPath(context) + table + "/" + id + "/revision/" + maybeRevision, true)) ??
                loadHead<T>(context, rawCollectionPath, id);

            // Also catches the case where nothing was found, since a null value has a null id that
            // differs from the requested id.
            if (value?.id != id) {
                return null;
            }

            // A head fallback for a requested revision is returned only if the head happens to
            // carry that revision.
            return maybeRevision == null || value?.revision == maybeRevision ? value : null;
        }
        
        private T? loadHead<T>(user_context context, string rawCollectionPath, string id) where T : class, PersistedModel {
            string key = iiPath(context) + getCollection(rawCollectionPath) + "/" + id;
            T? value = tryReadObjectFromFile<T>(headStore(rawCollectionPath), key, false);

            if (value == null) {
                return null;
            }
                
            if (value?.id != id) {
                return null;
            }

            // Every successful head read may copy the head into the revision store when no file
            // exists yet for its revision.
            Migrations.lazyMigrateToRevisionDirectory(context, rawCollectionPath, id, value.revision!);
            
            return value;
        }

        /// <summary>
        /// Returns null only when neither head nor latest is found; without a latest copy both
        /// items are the head, and without a head the first item is null.
        /// </summary>
        public (T,T)? loadHeadAndLatest<T>(user_context context, string rawCollectionPath, string id) where T : class, PersistedModel {
            string table = getCollection(rawCollectionPath);
            T? head = loadHead<T>(context, rawCollectionPath, id);

            // Tries the full-path latest key first, then the collection-name latest key.
            T? latest = tryReadObjectFromFile<T>(revisionStore(rawCollectionPath), iiPath(context) + removeRemote(rawCollectionPath) + "/" + id + "/latest", true) ??
                        tryReadObjectFromFile<T>(revisionStore(rawCollectionPath), iiPath(context) + table + "/" + id + "/latest", true);
            
            if (latest?.id != id) {
                latest = null;
            }

            if (head == null && latest == null) {
                return null;
            }

            return (head!,latest ?? head!);
        }

        /// <summary>
        /// Copies a stored revision back into the head store; does nothing when the revision file
        /// exists under neither key layout.
        /// </summary>
        public void setHead(user_context context, string rawCollectionPath, string id, string revision) {

            string table = getCollection(rawCollectionPath);
            string externalRevisionKey =  iiPath(context) + removeRemote(rawCollectionPath) + "/" + id + "/revision/" + revision;
            string latestRevisionKey =  iiPath(context) + table + "/" + id + "/revision/" + revision;
            var revisionKey = fileExists(revisionStore(rawCollectionPath),externalRevisionKey) ? externalRevisionKey :
                fileExists(revisionStore(rawCollectionPath), latestRevisionKey) ? latestRevisionKey : null;
            
            if (revisionKey==null) {
                return;
            }
            
            var revisionFile = path(revisionStore(rawCollectionPath), revisionKey);

            string headKey = iiPath(context) + table + "/" + id;
            
            // Revision files are compressed and heads are not, so the text is decompressed here
            // and written plain.
            var obj = readString(revisionFile, true);
            writeString(path(headStore(rawCollectionPath), headKey), obj, false);
        }

        /// <summary>
        /// Returns the names of files and subdirectories directly under the head store's full-path
        /// directory, without duplicates, or an empty array when that directory does not exist.
        /// </summary>
        public string[] listLocalDirectoryChildren(user_context context, string rawCollectionPath)
        {
            string key = iiPath(context) + removeRemote(rawCollectionPath);
            var path = Path.Combine(getBasePath(headStore(rawCollectionPath)), key);
            
            if (!Directory.Exists(path)) {
                return Array.Empty<string>();
            }
            
            var files = Directory.GetFiles(path).Select(FileSystem.getPathFilename).ToArray();
            var directories = Directory.GetDirectories(path).Select(FileSystem.getPathFilename).ToArray();

            return files.Concat(directories).Distinct().ToArray();
        }

        /// <summary>
        /// Unlike listLocalDirectoryChildren this uses the collection-name directory and creates it
        /// when missing, so the result is an empty array rather than an exception.
        /// </summary>
        public (string, long)[] listAllKeys(user_context context, string rawCollectionPath) {
            string key = iiPath(context) + getCollection(rawCollectionPath);
            var path = Path.Combine(getBasePath(headStore(rawCollectionPath)), key);

            FileSystem.ensurePath(path);

            // Keeps only file names exactly 22 characters long and sorts them by last write time,
            // oldest first, paired with that time from TimestampService.
            var files = Directory.GetFiles(path)
                .map(path => (FileSystem.getPathFilename(path), TimestampService.javaTimestampFromUtcDateTime(System.IO.File.GetLastWriteTime(path))))
                .filter(a => a.Item1.Length == 22)
                .OrderBy(a => a.Item2)
                .toArray();

            return files;
        }
        
        /// <summary>
        /// Goes through loadHead, so each load can trigger the lazy revision copy; unreadable or
        /// id-mismatched files are dropped and the order of listAllKeys is kept.
        /// </summary>
        public T[] loadAllObjects<T>(user_context context, string rawCollectionPath) where T : class, PersistedModel
            => listAllKeys(context, rawCollectionPath)
                .map(a => loadHead<T>(context,rawCollectionPath,a.Item1))
                .notNull()
                .toArray();
        
        /// <summary>
        /// An install id "X" gives the prefix "ii/X/"; without one, keys start at the store root.
        /// </summary>
        internal static string iiPath(in user_context userContext)
            => userContext.installIdBase64 != null ? "ii/"+userContext.installIdBase64+"/" : "";
        
        internal void moveHeadToDeletedStore(user_context context, String rawCollectionPath, string id) {
            string headKey = iiPath(context) + getCollection(rawCollectionPath) + "/" + id;
    
            var srcPath = Path.Combine(getBasePath(headStore(rawCollectionPath)), headKey);
            var dstPath = Path.Combine(getBasePath(deletedHeadStore), headKey);
    
            // When a deleted copy already exists it is overwritten and the source removed;
            // otherwise the directory is created and the file moved. Any failure, such as a
            // missing source, is silenced.
            ExceptionFlow.system.silence(() => {
                if (File.Exists(dstPath)) {
                    File.Copy(srcPath, dstPath, true);
                    File.Delete(srcPath);
                } else {
                    FileSystem.ensurePath(FileSystem.getDirectory(dstPath));
                    File.Move(srcPath, dstPath);
                }
            });
        }

        internal static string getCollection(string rawCollectionPath)
            => removeRemote(FileSystem.getPathFilename(rawCollectionPath));
        
        /// <summary>
        /// Removes every occurrence of "external:", not only a leading one.
        /// </summary>
        internal static string removeRemote(string rawCollectionPath)
            => rawCollectionPath.Replace("external:", "");

        /// <summary>
        /// A raw path starting with "external:" maps to "local-store/1.external"; any other maps to
        /// "local-store/1".
        /// </summary>
        internal static string headStore(string rawCollection) =>
            _headStore + (!rawCollection.StartsWith("external:") ? "" : ".external");
        
        internal static string revisionStore(string rawCollection) =>
            _revisionStore + (!rawCollection.StartsWith("external:") ? "" : ".external");
    }
}
