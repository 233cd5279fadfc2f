// Stand-in for the Android API (Xamarin.Android names): not the platform, only what the app calls.
using System;

namespace Android.Content.PM;

[Flags]
public enum ConfigChanges
{
    KeyboardHidden = 32,
    Orientation = 128,
    ScreenSize = 1024,
}
