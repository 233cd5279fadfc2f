// Stand-in for the Android API (Xamarin.Android names): not the platform, only what the app calls.
namespace Android.Content;

public interface ISharedPreferencesEditor
{
    ISharedPreferencesEditor? PutString(string? key, string? value);
    bool Commit();
}
