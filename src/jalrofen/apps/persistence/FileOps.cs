/*
 * Turns a store name and a relative key into a physical path under the app data directory, and
 * reads and writes text files there, optionally gzip-compressed. Typed reads cut trailing
 * characters after the top-level JSON object before deserializing, and report any failure as a
 * default value instead of an exception.
 */
using System;
using System.IO;
using System.IO.Compression;
using jalrofen.app;
using jalrofen.system;
using jalrofen.util;
using jalrofen.util.logging;

namespace jalrofen.apps.persistence {
    
    internal static class FileOps {
    
        private static String bucket => "api.storage.example";
        
        /// <summary>
        /// Uses the configured app data path when set, otherwise the user's Personal folder.
        /// </summary>
        public static string documentsDirectory => Platform.Current.configuration.appDataPath ??
                                                  global::System.Environment.GetFolderPath(Environment.SpecialFolder.Personal);

        /// <summary>
        /// Layout is documents/prefix/store/"api.storage.example"; Path.Combine skips the empty
        /// segment when no prefix is configured.
        /// </summary>
        public static string getBasePath(string store) 
            => Path.Combine(documentsDirectory, Platform.Current.configuration.persistencePathPrefix ?? "", store, bucket);

        /// <summary>
        /// Creates the parent directories first, which writeString alone does not do.
        /// </summary>
        public static void writeStringToFile(in string store, in string relPath, in string data, bool compressed) {
            Logger.debug("[persistence] Writing " + store + "/" + relPath);
            
            var path = FileOps.path(store, relPath);
            FileSystem.ensurePath(FileSystem.getDirectory(path));
            writeString(path, data, compressed);
        }

        /// <summary>
        /// Drops the success flag, so a missing file, a failed read and a file holding JSON null
        /// all yield default.
        /// </summary>
        public static T? tryReadObjectFromFile<T>(in string store, in string relPath, bool compressed)
            => tryReadObjectFromFile<T>(path(store,relPath), compressed).Item2;

        public static bool fileExists(in string store, in string relPath)
            => File.Exists(path(store, relPath));
        
        public static string path(in string store, in string relPath)
            => Path.Combine(getBasePath(store), relPath);
        
        private static (bool, T?) tryReadObjectFromFile<T>(string physicalPath, bool compressed) {
            if (!File.Exists(physicalPath)) {
                return (false, default);
            }
            bool success = false;
            T? obj = default(T);
            // success stays false when readObject throws, because the exception is silenced before
            // the assignment runs.
            ExceptionFlow.system.silence(() => {
                obj = readObject<T>(physicalPath, compressed);
                success = true;
            });
            return (success, obj);
        }

        private static T? readObject<T>(string path, bool compressed) {
            try {
                return JsonUtils.deserialize<T>(trimJsonTrailingCharacters(readString(path, compressed)));
            } catch {
                Logger.error($"Error parsing {typeof(T)} object from JSON file {path}");
                throw;
            }
        }

        /// <summary>
        /// The compressed flag must match how the file was written; reading a plain file through
        /// GZipStream throws.
        /// </summary>
        public static string readString(string path, bool compressed) {
            using Stream stream = compressed ? new GZipStream(File.OpenRead(path), CompressionMode.Decompress) : File.OpenRead(path);
            using StreamReader reader = new StreamReader(stream);
            return reader.ReadToEnd();
        }
        
        /// <summary>
        /// FileMode.Create truncates an existing file; the writer is disposed first, flushing the
        /// text and finishing the gzip stream before the file closes.
        /// </summary>
        public static void writeString(string path, string data, bool compressed) {
            using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None))
            using (Stream stream = compressed ? new GZipStream(fs, CompressionMode.Compress) : fs)
            using (StreamWriter writer = new StreamWriter(stream))
            {
                writer.Write(data);
            }
        }
        
        /// <summary>
        /// Cuts the text after the closing bracket that balances the first opening bracket,
        /// dropping any trailing characters left behind by a non transactional write.
        /// </summary>
        internal static string trimJsonTrailingCharacters(string s){
            int indentation = 0;
            int i = -1;
            bool inString = false, escaped = false;
            // Example: for {"a":"}"}xy the brace inside quotes is skipped, the depth returns to 0
            // at index 8, and the result is the first 9 characters.
            foreach (var c in s) {
                i++;
                if (inString) {
                    if (escaped) {escaped = false;}
                    else if (c=='\\') {escaped = true;}
                    else if (c=='"') {inString = false;}
                    continue;
                }
                if (c=='"') {inString = true;}
                if (c=='{') {indentation += 1;}
                if (c=='}') {indentation -= 1;}
                if (indentation==0) {
                    break;
                }
            }
            // When the depth never returns to 0, i ends at the last index and the whole string is
            // kept; an empty string gives an empty string.
            return s.Substring(0,i + 1);
        }
    }
}
