// Stand-in for the Android API (Xamarin.Android names): not the platform, only what the app calls.
using System;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.Runtime;

namespace Android.Content;

public class Context : Java.Lang.Object
{
    public const string InputMethodService = "input_method";

    public Context()
    {
    }

    public Context(IntPtr javaReference, JniHandleOwnership transfer)
        : base(javaReference, transfer)
    {
    }

    public virtual AssetManager? Assets => Host.Assets;
    public virtual Resources? Resources => Host.Resources;
    public virtual PackageManager? PackageManager => Host.PackageManager;
    public virtual string? PackageName => Host.PackageName;

    // The app's private files folder: "files" in the host's data folder.
    public virtual Java.IO.File? FilesDir
    {
        get
        {
            var path = System.IO.Path.Combine(Host.DataPath, "files");
            System.IO.Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }
    }
    public virtual ContentResolver? ContentResolver => Host.ContentResolver;

    public virtual Java.Lang.Object? GetSystemService(string name) =>
        name == InputMethodService ? Host.InputMethodManager : null;

    public virtual void StartActivity(Intent intent) => Host.StartActivity(intent, null, -1);

    /// <summary>
    /// Does nothing in this stub; Android applies the given theme resource to the context.
    /// </summary>
    public virtual void SetTheme(int resid)
    {
    }
}
