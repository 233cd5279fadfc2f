// Stand-in for the Android API (Xamarin.Android names): not the platform, only what the app calls.
namespace Android.Graphics;

public struct Color
{
    readonly int argb;

    public Color(int argb)
    {
        this.argb = argb;
    }

    public Color(int r, int g, int b) : this(r, g, b, 255)
    {
    }

    public Color(int r, int g, int b, int a)
    {
        argb = (a & 0xff) << 24 | (r & 0xff) << 16 | (g & 0xff) << 8 | (b & 0xff);
    }

    public byte A => (byte)(argb >>> 24);
    public byte R => (byte)(argb >> 16);
    public byte G => (byte)(argb >> 8);
    public byte B => (byte)argb;

    public int ToArgb() => argb;

    public static Color Argb(int alpha, int red, int green, int blue) => new(red, green, blue, alpha);

    internal SkiaSharp.SKColor ToSK() => new((uint)argb);
}
