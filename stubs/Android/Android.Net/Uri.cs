// Stand-in for the Android API (Xamarin.Android names): not the platform, only what the app calls.
namespace Android.Net;

public sealed class Uri : Java.Lang.Object
{
    readonly string text;

    Uri(string text)
    {
        this.text = text;
    }

    public static Uri? Parse(string? uriString) => uriString == null ? null : new Uri(uriString);

    public override string ToString() => text;
}
