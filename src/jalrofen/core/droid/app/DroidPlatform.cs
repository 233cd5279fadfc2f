/*
 * Boots the Android platform layer. init builds the DroidPlatform with its device, UI framework
 * and analytics, takes the version name and build code from the installed package, then publishes
 * the product info and the system and graphics service instances. Later code reaches these through
 * the static current properties, so init has to run first.
 */
using Android.App;
using jalrofen.app;
using Application = Android.App.Application;

namespace jalrofen.core.droid.app;

internal class DroidPlatform : Platform
{
    public static void init(IxtaroProduct productInfo, Application application)
    {
        // PackageManager may be null; the version and build then stay null.
        var packageInfo = application.PackageManager?.GetPackageInfo(application.PackageName, 0);

        Current = new DroidPlatform
        {
            Device = new DroidUIDevice(),
            UIFramework = new NativeDroidUIFramework(),
            thirdPartyAnalytics = new ixtaro.core.droid.app.DroidThirdPartyAnalytics(),
            productVersion = packageInfo?.VersionName,
            productBuild = packageInfo?.LongVersionCode.ToString(),
        };
        IxtaroProduct.current = productInfo;

        jalrofen.system.ISInstance.current = new DroidSystemService();
        jalrofen.drawing.IGInstance.current = new DroidIndependentGraphicsService();
    }

    /// <summary>
    /// Points app data at the application's internal files directory; it is null until
    /// currentApplication is set.
    /// </summary>
    public override platform_configuration configuration => new() { appDataPath = NativeDroidUIFramework.currentApplication?.FilesDir?.AbsolutePath };
}
