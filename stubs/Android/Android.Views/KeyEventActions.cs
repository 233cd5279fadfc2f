// Stand-in for the Android API (Xamarin.Android names): not the platform, only what the app calls.
namespace Android.Views;

public enum KeyEventActions
{
    Down = 0,
    Up = 1,
}
