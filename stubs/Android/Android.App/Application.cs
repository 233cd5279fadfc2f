// Stand-in for the Android API (Xamarin.Android names): not the platform, only what the app calls.
using System;
using Android.Content;
using Android.Runtime;

namespace Android.App;

public class Application : Context
{
    public Application()
    {
    }

    public Application(IntPtr javaReference, JniHandleOwnership transfer)
        : base(javaReference, transfer)
    {
    }

    public static Context? Context => Host.App;

    public virtual void OnCreate()
    {
    }
}
