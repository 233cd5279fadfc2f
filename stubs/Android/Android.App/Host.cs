// Stand-in for the Android API (Xamarin.Android names): not the platform, only what the app calls.
// The host's side (activity stack, display, main queue, windows), driven by the device runner.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.App;

internal static class Host
{
    const int QuietMs = 50;
    const int MaxSettleMs = 5000;

    public static int WidthPixels = 1080;
    public static int HeightPixels = 1920;
    public static float Density = 2.625f;

    public static string AssetsPath = Environment.GetEnvironmentVariable("DEFLECTION_ASSETS")
        ?? System.IO.Path.Combine(AppContext.BaseDirectory, "assets");

    public static string DataPath = Environment.GetEnvironmentVariable("DEFLECTION_DATA")
        ?? System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".deflection");

    public static Application? App;
    public static readonly List<Activity> Stack = new();
    public static readonly List<AlertDialog> Dialogs = new();

    public static readonly Resources Resources = new();
    public static readonly AssetManager Assets = new();
    public static readonly PackageManager PackageManager = new();
    public static readonly ContentResolver ContentResolver = new();
    public static readonly InputMethodManager InputMethodManager = new();

    static bool ignoreGesture;

    // Set by a view's Invalidate: the window is drawn again when the host settles.
    public static bool Invalidated;

    public static Activity? Top => Stack.Count > 0 ? Stack[^1] : null;
    public static string PackageName => App?.GetType().Namespace ?? "app";

    public static Application CreateApplication(Type type)
    {
        App = (Application)Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
            null, new object[] { IntPtr.Zero, JniHandleOwnership.DoNotTransfer }, null)!;
        App.OnCreate();
        return App;
    }

    // startActivity: the new activity is created when the main queue gets to it, as on Android.
    public static void StartActivity(Intent intent, Activity? caller, int requestCode)
    {
        if (intent.Component == null)
        {
            Console.Error.WriteLine($"(no activity here for {intent.Action} {intent.Data})");
            return;
        }
        Looper.MainLooper.Post(() => Launch(intent, caller, requestCode));
    }

    static void Launch(Intent intent, Activity? caller, int requestCode)
    {
        var activity = (Activity)Activator.CreateInstance(intent.Component!, nonPublic: true)!;
        activity.Intent = intent;
        activity.Caller = caller;
        activity.RequestCode = requestCode;

        var previous = Top;
        previous?.PerformPause();
        Stack.Add(activity);
        activity.PerformCreate();
        activity.PerformStart();
        activity.PerformResume();

        if (previous != null)
        {
            previous.PerformStop();
            if (previous.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true)
            {
                Stack.Remove(previous);
                previous.PerformDestroy();
            }
        }
    }

    public static void Finish(Activity activity)
    {
        Looper.MainLooper.Post(() =>
        {
            if (!Stack.Contains(activity))
            {
                return;
            }
            var wasTop = Top == activity;
            if (wasTop)
            {
                activity.PerformPause();
            }
            Stack.Remove(activity);
            if (activity.RequestCode >= 0 && activity.Caller is { } caller && Stack.Contains(caller))
            {
                caller.PerformActivityResult(activity.RequestCode, Result.Canceled, null);
            }
            if (wasTop && Top is { } next)
            {
                next.PerformStart();
                next.PerformResume();
            }
            activity.PerformStop();
            activity.PerformDestroy();
        });
    }

    public static void Touch(MotionEvent e)
    {
        if (e.ActionMasked == MotionEventActions.Down)
        {
            ignoreGesture = false;
        }
        if (ignoreGesture)
        {
            return;
        }
        if (Dialogs.Count > 0)
        {
            var dialog = Dialogs[^1];
            if (e.ActionMasked == MotionEventActions.Down && !dialog.Root.Contains(e.GetX(), e.GetY()))
            {
                ignoreGesture = true;
                if (dialog.Cancelable)
                {
                    dialog.Dismiss();
                }
                return;
            }
            dialog.Root.DispatchTouchEvent(e);
            return;
        }
        Top?.DispatchTouchEvent(e);
    }

    public static void Key(KeyEvent e)
    {
        if (Dialogs.Count > 0)
        {
            var dialog = Dialogs[^1];
            if (e.KeyCode == Keycode.Back && e.Action == KeyEventActions.Up && dialog.Cancelable)
            {
                dialog.Dismiss();
            }
            return;
        }
        Top?.DispatchKeyEvent(e);
    }

    // Text from the soft keyboard: into the focused text field, else as key presses.
    public static void Type(string text)
    {
        var focus = Dialogs.Count > 0 ? Dialogs[^1].Root.Focus : Top?.Root.Focus;
        if (focus is Android.Widget.EditText field)
        {
            field.Append(text);
            return;
        }
        foreach (var c in text)
        {
            Key(new KeyEvent(KeyEventActions.Down, c));
            Key(new KeyEvent(KeyEventActions.Up, c));
        }
    }

    // Runs the main queue until it, the thread pool and the short timers are quiet, laying windows out and drawing
    // the next frame (off screen, as the display would) between rounds.
    public static void Settle()
    {
        for (var round = 0; round < 10; round++)
        {
            Drain();
            if (!LayoutIfNeeded() && !Invalidated)
            {
                return;
            }
            Invalidated = false;
            using var frame = new SkiaSharp.SKNoDrawCanvas(WidthPixels, HeightPixels);
            Draw(new Canvas(frame));
            Invalidated = false;
        }
    }

    // Timers that stay active when all is quiet are the ones that repeat; more than those are short timers pending.
    static int repeatingTimers = int.MaxValue;

    static void Drain()
    {
        var looper = Looper.MainLooper;
        var clock = Stopwatch.StartNew();
        long timersSince = -1;
        while (clock.ElapsedMilliseconds < MaxSettleMs)
        {
            if (looper.RunOne())
            {
                timersSince = -1;
                continue;
            }
            if (PoolBusy())
            {
                looper.WaitForWork(10);
                continue;
            }
            if (looper.WaitForWork(QuietMs) || PoolBusy())
            {
                continue;
            }
            var timers = Timer.ActiveCount;
            if (timers <= repeatingTimers)
            {
                repeatingTimers = (int)timers;
                return;
            }
            // A timer still active a second after all else went quiet repeats.
            timersSince = timersSince < 0 ? clock.ElapsedMilliseconds : timersSince;
            if (clock.ElapsedMilliseconds - timersSince > 1000)
            {
                repeatingTimers = (int)timers;
                return;
            }
        }
    }

    // Pool threads already busy when the main thread was made (the process's own, not the app's) don't count.
    internal static int IdleBusyThreads;

    internal static int BusyThreads()
    {
        ThreadPool.GetAvailableThreads(out var available, out _);
        ThreadPool.GetMaxThreads(out var max, out _);
        return max - available;
    }

    static bool PoolBusy() => BusyThreads() > IdleBusyThreads || ThreadPool.PendingWorkItemCount > 0;

    static bool LayoutIfNeeded()
    {
        var done = Top?.Root.LayoutIfNeeded(WidthPixels, HeightPixels, false) ?? false;
        foreach (var dialog in Dialogs.ToArray())
        {
            done |= dialog.Root.LayoutIfNeeded(WidthPixels, HeightPixels, true);
        }
        return done;
    }

    // Draws the top activity's window and the dialogs over it.
    public static void Draw(Canvas canvas)
    {
        Top?.Root.Draw(canvas);
        foreach (var dialog in Dialogs)
        {
            canvas.SK.DrawColor(new SkiaSharp.SKColor(0, 0, 0, 0x80), SkiaSharp.SKBlendMode.SrcOver);
            dialog.Root.Draw(canvas);
        }
    }
}
