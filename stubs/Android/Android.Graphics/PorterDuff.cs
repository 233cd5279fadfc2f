// Stand-in for the Android API (Xamarin.Android names): not the platform, only what the app calls.
using SkiaSharp;

namespace Android.Graphics;

public class PorterDuff : Java.Lang.Object
{
    public enum Mode
    {
        SrcIn,
    }

    internal static SKBlendMode ToSK(Mode mode) => mode switch
    {
        Mode.SrcIn => SKBlendMode.SrcIn,
        _ => SKBlendMode.SrcOver,
    };
}
