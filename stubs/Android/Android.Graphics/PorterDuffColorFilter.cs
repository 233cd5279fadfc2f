// Stand-in for the Android API (Xamarin.Android names): not the platform, only what the app calls.
using SkiaSharp;

namespace Android.Graphics;

public class PorterDuffColorFilter : ColorFilter
{
    public PorterDuffColorFilter(Color color, PorterDuff.Mode mode)
    {
        SK = SKColorFilter.CreateBlendMode(color.ToSK(), PorterDuff.ToSK(mode));
    }
}
