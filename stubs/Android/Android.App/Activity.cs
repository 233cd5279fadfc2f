// Stand-in for the Android API (Xamarin.Android names): not the platform, only what the app calls.
using System;
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.App;

public class Activity : Context
{
    internal readonly ViewRoot Root = new();
    internal Activity? Caller;
    internal int RequestCode = -1;

    public Intent? Intent { get; set; }

    public View? CurrentFocus => Root.Focus;

    protected virtual void OnCreate(Bundle? savedInstanceState)
    {
    }

    protected virtual void OnStart()
    {
    }

    protected virtual void OnResume()
    {
    }

    protected virtual void OnPause()
    {
    }

    protected virtual void OnStop()
    {
    }

    protected virtual void OnDestroy()
    {
    }

    protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent? data)
    {
    }

    public virtual void OnBackPressed() => Finish();

    public virtual void Finish() => Host.Finish(this);

    public virtual void SetContentView(View? view) => Root.SetView(view);

    public override void StartActivity(Intent intent) => Host.StartActivity(intent, this, -1);

    public virtual void StartActivityForResult(Intent intent, int requestCode) => Host.StartActivity(intent, this, requestCode);

    public void RunOnUiThread(Action action)
    {
        if (Looper.MainLooper.IsCurrentThread)
        {
            action();
        }
        else
        {
            Looper.MainLooper.Post(action);
        }
    }

    public virtual bool DispatchTouchEvent(MotionEvent ev) => Root.DispatchTouchEvent(ev) || OnTouchEvent(ev);

    public virtual bool OnTouchEvent(MotionEvent e) => false;

    public virtual bool DispatchKeyEvent(KeyEvent e)
    {
        if (Root.Focus is { } focus && focus.DispatchKeyEvent(e))
        {
            return true;
        }
        return e.Action == KeyEventActions.Down ? OnKeyDown(e.KeyCode, e) : OnKeyUp(e.KeyCode, e);
    }

    public virtual bool OnKeyDown(Keycode keyCode, KeyEvent? e) => keyCode == Keycode.Back;

    public virtual bool OnKeyUp(Keycode keyCode, KeyEvent? e)
    {
        if (keyCode != Keycode.Back)
        {
            return false;
        }
        OnBackPressed();
        return true;
    }

    /// <summary>
    /// OnCreate always gets a null bundle here, even when recreated, while Android passes the saved
    /// state when it recreates an activity.
    /// </summary>
    internal void PerformCreate() => OnCreate(null);
    internal void PerformStart() => OnStart();
    internal void PerformResume() => OnResume();
    internal void PerformPause() => OnPause();
    internal void PerformStop() => OnStop();
    internal void PerformDestroy() => OnDestroy();
    /// <summary>
    /// The host calls this only from Finish, and always with Result.Canceled and null data; Android
    /// passes the result the finished activity set.
    /// </summary>
    internal void PerformActivityResult(int requestCode, Result resultCode, Intent? data) => OnActivityResult(requestCode, resultCode, data);
}
