// Stand-in for the Android API (Xamarin.Android names): not the platform, only what the app calls.
namespace Android.Content.Res;

public enum Orientation
{
    Undefined = 0,
    Portrait = 1,
    Landscape = 2,
}
