// Stand-in for the Android API (Xamarin.Android names): not the platform, only what the app calls.
using Android.OS;

namespace Android.Views.InputMethods;

// There is no on-screen keyboard to hide; text comes from the runner's type command.
public sealed class InputMethodManager : Java.Lang.Object
{
    public bool HideSoftInputFromWindow(IBinder? windowToken, HideSoftInputFlags flags) => windowToken != null;
}
