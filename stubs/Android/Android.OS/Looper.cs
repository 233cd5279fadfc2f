// Stand-in for the Android API (Xamarin.Android names): not the platform, only what the app calls.
using System;
using System.Collections.Generic;
using System.Threading;
using Android.App;

namespace Android.OS;

// The main queue: posts from any thread, run by the runner on the main thread.
public sealed class Looper : Java.Lang.Object
{
    static readonly object gate = new();
    static Looper? main;

    readonly Queue<Action> queue = new();
    readonly Thread thread;

    Looper(Thread thread)
    {
        this.thread = thread;
    }

    public static Looper MainLooper
    {
        get
        {
            lock (gate)
            {
                return main ??= new Looper(Thread.CurrentThread);
            }
        }
    }

    // Makes the calling thread the main thread; awaits on it come back to the queue.
    public static void PrepareMainLooper()
    {
        lock (gate)
        {
            main = new Looper(Thread.CurrentThread);
        }
        Host.IdleBusyThreads = Host.BusyThreads();
        SynchronizationContext.SetSynchronizationContext(new SyncContext());
    }

    internal bool IsCurrentThread => Thread.CurrentThread == thread;

    internal void Post(Action action)
    {
        lock (queue)
        {
            queue.Enqueue(action);
            Monitor.PulseAll(queue);
        }
    }

    // Runs one message, if any; an exception is reported and the queue goes on.
    internal bool RunOne()
    {
        Action action;
        lock (queue)
        {
            if (queue.Count == 0)
            {
                return false;
            }
            action = queue.Dequeue();
        }
        try
        {
            action();
        }
        catch (Exception e)
        {
            Console.Error.WriteLine("main queue: " + e);
        }
        return true;
    }

    internal bool WaitForWork(int milliseconds)
    {
        lock (queue)
        {
            if (queue.Count == 0)
            {
                Monitor.Wait(queue, milliseconds);
            }
            return queue.Count > 0;
        }
    }
}
