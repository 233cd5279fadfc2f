// Stand-in for the Android API (Xamarin.Android names): not the platform, only what the app calls.
using System;

namespace Android.OS;

public class Handler : Java.Lang.Object
{
    readonly Looper looper;

    public Handler(Looper looper)
    {
        this.looper = looper;
    }

    public bool Post(Action action)
    {
        looper.Post(action);
        // Always true here; Android returns false when the looper is quitting.
        return true;
    }
}
