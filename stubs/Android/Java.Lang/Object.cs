// Stand-in for the Android API (Xamarin.Android names): not the platform, only what the app calls.
using System;
using Android.Runtime;

namespace Java.Lang;

public class Object : IDisposable
{
    public Object()
    {
    }

    public Object(IntPtr handle, JniHandleOwnership transfer)
    {
    }

    // Releases the peer only, as Xamarin's Dispose does; the drawing objects stay usable by their owners.
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
    }
}
