// Stand-in for the Android API (Xamarin.Android names): not the platform, only what the app calls.
namespace Android.Content.PM;

public class PackageInfo : Java.Lang.Object
{
    public string? VersionName { get; set; }
    public long LongVersionCode { get; set; }
}
