// Stand-in for the Android API (Xamarin.Android names): not the platform, only what the app calls.
using System;

namespace Android.Views;

[Flags]
public enum MetaKeyStates
{
    None = 0,
}
