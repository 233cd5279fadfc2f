// Stand-in for the Android API (Xamarin.Android names): not the platform, only what the app calls.
namespace Android.Views;

public enum MeasureSpecMode
{
    Unspecified = 0,
    Exactly = 1073741824,
    AtMost = -2147483648,
}
