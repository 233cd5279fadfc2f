// Stand-in for the Android API (Xamarin.Android names): not the platform, only what the app calls.
using Android.OS;

namespace Android.Content.Res;

public class Configuration : Java.Lang.Object
{
    public Orientation Orientation { get; set; }
    public UiMode UiMode { get; set; }
    public LocaleList? Locales { get; set; }
    public bool IsNightModeActive => (UiMode & UiMode.NightMask) == UiMode.NightYes;
}
