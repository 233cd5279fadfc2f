// Stand-in for the Android API (Xamarin.Android names): not the platform, only what the app calls.
namespace Java.IO;

public class File : Java.Lang.Object
{
    public File(string path)
    {
        AbsolutePath = System.IO.Path.GetFullPath(path);
    }

    public string AbsolutePath { get; }
}
