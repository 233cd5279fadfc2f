// Stand-in for the Android API (Xamarin.Android names): not the platform, only what the app calls.
using SkiaSharp;

namespace Android.Graphics;

public sealed class Bitmap : Java.Lang.Object
{
    internal readonly SKBitmap SK;

    internal Bitmap(SKBitmap bitmap)
    {
        SK = bitmap;
    }

    public int Width => SK.Width;
    public int Height => SK.Height;

    public static Bitmap CreateBitmap(int width, int height, Config config) => new(new SKBitmap(width, height));

    public sealed class Config : Java.Lang.Object
    {
        public static readonly Config Argb8888 = new();
    }
}
