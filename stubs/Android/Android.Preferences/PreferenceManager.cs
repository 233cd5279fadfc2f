// Stand-in for the Android API (Xamarin.Android names): not the platform, only what the app calls.
using Android.Content;

namespace Android.Preferences;

public static class PreferenceManager
{
    // The file <package>_preferences.json in the data folder (DEFLECTION_DATA, default ~/.deflection).
    public static ISharedPreferences? GetDefaultSharedPreferences(Context? context) =>
        FileSharedPreferences.For((context?.PackageName ?? "app") + "_preferences");
}
