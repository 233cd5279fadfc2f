// Stand-in for the Android API (Xamarin.Android names): not the platform, only what the app calls.
namespace Android.Content.PM;

public class ActivityInfo : Java.Lang.Object
{
    public string? Name { get; set; }
}
