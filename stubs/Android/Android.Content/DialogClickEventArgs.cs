// Stand-in for the Android API (Xamarin.Android names): not the platform, only what the app calls.
using System;

namespace Android.Content;

public class DialogClickEventArgs : EventArgs
{
    public DialogClickEventArgs(int which)
    {
        Which = which;
    }

    public int Which { get; }
}
