// Stand-in for the Android API (Xamarin.Android names): not the platform, only what the app calls.
using System;

namespace Android.Views;

[Flags]
public enum MotionEventActions
{
    Down = 0,
    Up = 1,
    Move = 2,
    Cancel = 3,
    PointerDown = 5,
    PointerUp = 6,
    Mask = 255,
    PointerIndexMask = 65280,
}
