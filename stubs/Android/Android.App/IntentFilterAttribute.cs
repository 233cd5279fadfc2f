// Stand-in for the Android API (Xamarin.Android names): not the platform, only what the app calls.
using System;

namespace Android.App;

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
public sealed class IntentFilterAttribute : Attribute
{
    public IntentFilterAttribute(string[] actions)
    {
        Actions = actions;
    }

    public string[] Actions { get; }
    public string[]? Categories { get; set; }
    public string? DataScheme { get; set; }
    public string? DataHost { get; set; }
}
