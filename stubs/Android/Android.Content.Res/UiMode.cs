// Stand-in for the Android API (Xamarin.Android names): not the platform, only what the app calls.
using System;

namespace Android.Content.Res;

[Flags]
public enum UiMode
{
    NightUndefined = 0,
    NightNo = 16,
    NightYes = 32,
    NightMask = 48,
}
