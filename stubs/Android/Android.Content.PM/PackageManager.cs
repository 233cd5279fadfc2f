// Stand-in for the Android API (Xamarin.Android names): not the platform, only what the app calls.
using Android.App;

namespace Android.Content.PM;

public class PackageManager : Java.Lang.Object
{
    // The version is the app assembly's.
    public virtual PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
    {
        // packageName and flags are ignored; Android throws for an unknown package.
        var version = Host.App?.GetType().Assembly.GetName().Version ?? new System.Version(1, 0, 0);
        return new PackageInfo
        {
            VersionName = version.ToString(3),
            LongVersionCode = version.Major * 10000L + version.Minor * 100L + System.Math.Max(version.Build, 0),
        };
    }
}
