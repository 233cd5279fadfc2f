// Stand-in for the Android API (Xamarin.Android names): not the platform, only what the app calls.
using System;
using Android.Content.PM;
using Android.OS;

namespace Android.Content;

public class Intent : Java.Lang.Object
{
    public const string ActionView = "android.intent.action.VIEW";
    public const string CategoryDefault = "android.intent.category.DEFAULT";
    public const string CategoryBrowsable = "android.intent.category.BROWSABLE";

    // The activity class this intent starts, when it names one.
    internal readonly Type? Component;

    public Intent(Context packageContext, Type type)
    {
        Component = type;
    }

    public Intent(string? action, Android.Net.Uri? uri)
    {
        Action = action;
        Data = uri;
    }

    public string? Action { get; set; }
    public Android.Net.Uri? Data { get; set; }
    public Bundle? Extras { get; private set; }

    public Intent PutExtra(string name, string? value)
    {
        (Extras ??= new Bundle()).PutString(name, value);
        return this;
    }

    public ActivityInfo? ResolveActivityInfo(PackageManager pm, PackageInfoFlags flags) =>
        Component == null ? null : new ActivityInfo { Name = Component.FullName };
}
