// Stand-in for the Android API (Xamarin.Android names): not the platform, only what the app calls.
using Android.Content;

namespace Android.Provider;

// No settings are set on this device.
public static class Settings
{
    public static class System
    {
        public static string? GetString(ContentResolver? resolver, string? name) => null;
    }

    public static class Secure
    {
        public const string AndroidId = "android_id";

        public static string? GetString(ContentResolver? resolver, string? name) => null;
    }
}
