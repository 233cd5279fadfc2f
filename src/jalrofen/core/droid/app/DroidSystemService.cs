/*
 * Supplies Android system services: string key-value storage in the default shared preferences and
 * read access to bundled assets. Every call goes through
 * NativeDroidUIFramework.currentApplication, which must be set before any method here runs.
 */
using System.IO;
using Android.Content;
using Android.Preferences;
using jalrofen.system;
using jalrofen.util.collections;

namespace jalrofen.core.droid.app;

class DroidSystemService : AbstractSystemServices
    
{
    public override string[] listStoreKeys()
    {
        return getSharedPreferences().All.Keys.toArray();
    }

    /// <summary>
    /// Any failure while opening, such as a missing asset, is caught and reported as false with a
    /// null stream.
    /// </summary>
    public override bool tryOpenAssetFileStream(string path, out Stream stream)
    {
        try
        {
            stream = NativeDroidUIFramework.currentApplication.Assets!.Open(path);
        }
        catch (System.Exception)
        {
            stream = default;
        }

        return stream != null;
    }

    public override string[] listAssets(string path)
    {
        // Trailing slashes are trimmed before listing, so "fonts/" and "fonts" list the same
        // folder.
        return NativeDroidUIFramework.currentApplication.Assets.List(path.TrimEnd('/'));
    }

    public override Stream OpenAssetFileStream(string path)
    {
        return NativeDroidUIFramework.currentApplication.Assets.Open(path);
    }

    public override void StoreString(string key, string value)
    {
        // Commit writes synchronously before returning.
        getSharedPreferences().Edit().PutString(key, value).Commit();
    }

    public override string LoadString(string key)
    {
        // Returns null when the key has never been stored.
        return getSharedPreferences().GetString(key, null);
    }

    ISharedPreferences getSharedPreferences()
    {
        var preferences = PreferenceManager.GetDefaultSharedPreferences(NativeDroidUIFramework.currentApplication);
        return preferences;
    }
}
