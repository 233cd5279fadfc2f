// Stand-in for the Android API (Xamarin.Android names): not the platform, only what the app calls.
// Makes awaits on the main thread come back to the main queue, as Xamarin's does.
using System.Threading;
using Android.OS;

namespace Android.App;

internal sealed class SyncContext : SynchronizationContext
{
    public override void Post(SendOrPostCallback d, object? state) => Looper.MainLooper.Post(() => d(state));

    public override void Send(SendOrPostCallback d, object? state)
    {
        if (Looper.MainLooper.IsCurrentThread)
        {
            d(state);
            return;
        }
        using var done = new ManualResetEventSlim();
        Looper.MainLooper.Post(() =>
        {
            try
            {
                d(state);
            }
            finally
            {
                done.Set();
            }
        });
        done.Wait();
    }

    /// <summary>
    /// The base class returns a thread-pool context; returning this keeps copies on the main queue.
    /// </summary>
    public override SynchronizationContext CreateCopy() => this;
}
