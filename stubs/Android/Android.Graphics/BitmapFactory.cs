// Stand-in for the Android API (Xamarin.Android names): not the platform, only what the app calls.
using System.IO;
using SkiaSharp;

namespace Android.Graphics;

public static class BitmapFactory
{
    public static Bitmap? DecodeStream(Stream? stream) =>
        stream != null && SKBitmap.Decode(stream) is { } bitmap ? new Bitmap(bitmap) : null;
}
