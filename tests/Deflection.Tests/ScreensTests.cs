using System.Linq;
using System.Reflection;
using Android.Content;
using jalrofen.core.droid.app;
using jalrofen.shafter.droid.view;
using SkiaSharp;
using Xunit;

namespace Deflection.Tests;

// The app's screens opened as the device runner opens a portable controller: pushed in the app's pushable activity.
public class ScreensTests
{
    [Fact]
    public void TheSettingsScreenOpensInThePushableActivityAndDraws()
    {
        TestPlatform.startApp();
        var intent = new Intent(NativeDroidUIFramework.currentApplication, typeof(NativeDroidPushableActivityController));
        intent.PutExtra(NativeDroidUIFramework.controllerKey, typeof(ixsavo.view.settings.DeflectionSettingsActivity).FullName);
        intent.PutExtra((string)typeof(NativeDroidUIFramework).GetField("userContextKey", BindingFlags.NonPublic | BindingFlags.Static)!.GetRawConstantValue()!, jalrofen.util.JsonUtils.serialize(jalrofen.app.App.Current.mobileApp.userContext, false));
        TestPlatform.callHost("StartActivity", intent, null!, -1);
        TestPlatform.callHost("Settle");

        var activity = Assert.IsType<NativeDroidPushableActivityController>(typeof(Android.App.Application).Assembly.GetType("Android.App.Host")!.GetProperty("Top")!.GetValue(null));
        var screen = Assert.IsType<ixsavo.view.settings.DeflectionSettingsActivity>(activity.portableController);
        Assert.True(screen.view.panel.contentSize.Y > screen.view.panel.frame.Height);

        var bitmap = Android.Graphics.Bitmap.CreateBitmap(1080, 1920, Android.Graphics.Bitmap.Config.Argb8888);
        TestPlatform.callHost("Draw", new Android.Graphics.Canvas(bitmap));
        // The stand-in's bitmap holds its Skia bitmap privately, as Android holds its pixels: reached by reflection here.
        var drawn = (SKBitmap)typeof(Android.Graphics.Bitmap).GetField("SK", BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(bitmap)!;
        Assert.True(drawn.Pixels.Count(c => c.Alpha == 255 && c.Red + c.Green + c.Blue < 3 * 140) > 1000);
        TestPlatform.callHost("Finish", activity);
    }
}
