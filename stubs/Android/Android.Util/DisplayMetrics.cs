// Stand-in for the Android API (Xamarin.Android names): not the platform, only what the app calls.
namespace Android.Util;

public class DisplayMetrics : Java.Lang.Object
{
    public float Density { get; set; }
    public int WidthPixels { get; set; }
    public int HeightPixels { get; set; }
    public float Xdpi { get; set; }
    public float Ydpi { get; set; }
}
