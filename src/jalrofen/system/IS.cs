using System.IO;

namespace jalrofen.system
{
    /// <summary>
    /// The system services of the platform: storage of keyed strings and objects, the app's assets, sleeping.
    /// </summary>
    interface IS
    {
        string json(object o);
        void Sleep(int milliseconds);
        T LoadObject<T>(string key);
        string StoreObject<T>(string key, T serializableObject);
        string[] listStoreKeys();
        /// <summary>
        /// The keys used by StoreString and StoreObject are the ones LoadString, LoadObject and
        /// listStoreKeys work with.
        /// </summary>
        void StoreString(string key, string value);
        string LoadString(string key);
        Stream OpenAssetFileStream(string path);
        bool tryOpenAssetFileStream(string path, out Stream stream);
        string[] listAssets(string path);
    }
}
