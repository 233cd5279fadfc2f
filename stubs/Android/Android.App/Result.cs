// Stand-in for the Android API (Xamarin.Android names): not the platform, only what the app calls.
namespace Android.App;

public enum Result
{
    Canceled = 0,
    FirstUser = 1,
    Ok = -1,
}
