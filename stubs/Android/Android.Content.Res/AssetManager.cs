// Stand-in for the Android API (Xamarin.Android names): not the platform, only what the app calls.
using System;
using System.IO;
using System.Linq;
using Android.App;

namespace Android.Content.Res;

// Reads the app's assets folder (Host.AssetsPath).
public sealed class AssetManager : Java.Lang.Object
{
    internal AssetManager()
    {
    }

    public Stream Open(string fileName) => File.OpenRead(Path.Combine(Host.AssetsPath, fileName));

    public string[]? List(string path)
    {
        var dir = Path.Combine(Host.AssetsPath, path);
        if (!Directory.Exists(dir))
        {
            return Array.Empty<string>();
        }
        return Directory.EnumerateFileSystemEntries(dir).Select(Path.GetFileName).OfType<string>().Order(StringComparer.Ordinal).ToArray();
    }
}
