// Stand-in for the Android API (Xamarin.Android names): not the platform, only what the app calls.
using SkiaSharp;

namespace Android.Graphics;

public class ColorFilter : Java.Lang.Object
{
    internal SKColorFilter? SK { get; init; }
}
