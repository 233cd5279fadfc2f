// Stand-in for the Android API (Xamarin.Android names): not the platform, only what the app calls.
using System.Collections.Generic;

namespace Android.OS;

public class Bundle : Java.Lang.Object
{
    readonly Dictionary<string, string?> strings = new();

    public string? GetString(string? key) => key != null && strings.TryGetValue(key, out var v) ? v : null;

    public void PutString(string? key, string? value)
    {
        if (key != null)
        {
            strings[key] = value;
        }
    }
}
