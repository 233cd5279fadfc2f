// Stand-in for the Android API (Xamarin.Android names): not the platform, only what the app calls.
using System;

namespace Android.Content;

public class ActivityNotFoundException : Exception
{
    public ActivityNotFoundException()
    {
    }

    public ActivityNotFoundException(string? message) : base(message)
    {
    }
}
