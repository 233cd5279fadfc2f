// Stand-in for the Android API (Xamarin.Android names): not the platform, only what the app calls.
using System;
using Android.Content.PM;

namespace Android.App;

[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
public sealed class ActivityAttribute : Attribute
{
    public string? Theme { get; set; }
    public bool MainLauncher { get; set; }
    public bool NoHistory { get; set; }
    public ConfigChanges ConfigurationChanges { get; set; }
}
