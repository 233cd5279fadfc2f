// Stand-in for the Android API (Xamarin.Android names): not the platform, only what the app calls.
namespace Android.Views;

public enum ViewStates
{
    Visible = 0,
    Invisible = 4,
    Gone = 8,
}
