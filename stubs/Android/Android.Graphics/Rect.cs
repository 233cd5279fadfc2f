// Stand-in for the Android API (Xamarin.Android names): not the platform, only what the app calls.
namespace Android.Graphics;

public class Rect : Java.Lang.Object
{
    public Rect()
    {
    }

    public Rect(int left, int top, int right, int bottom)
    {
        Left = left;
        Top = top;
        Right = right;
        Bottom = bottom;
    }

    public int Left { get; set; }
    public int Top { get; set; }
    public int Right { get; set; }
    public int Bottom { get; set; }

    internal SkiaSharp.SKRect ToSK() => new(Left, Top, Right, Bottom);
}
