// Stand-in for the Android API (Xamarin.Android names): not the platform, only what the app calls.
using System.Collections.Generic;

namespace Android.Content;

public interface ISharedPreferences
{
    IDictionary<string, object?>? All { get; }
    string? GetString(string? key, string? defValue);
    ISharedPreferencesEditor? Edit();
}
