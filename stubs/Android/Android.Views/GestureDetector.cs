// Stand-in for the Android API (Xamarin.Android names): not the platform, only what the app calls.
using System;
using Android.App;
using Android.Content;

namespace Android.Views;

// Down, scroll once the finger has moved past the touch slop, and single tap up.
public class GestureDetector : Java.Lang.Object
{
    /// <summary>
    /// Ignores the context and compares the sum of the x and y distances with 8 dp, where Android
    /// measures the straight-line distance against the touch slop from ViewConfiguration. It never
    /// calls OnFling, OnLongPress or OnShowPress, which Android's detector does.
    /// </summary>
    public interface IOnGestureListener
    {
        bool OnDown(MotionEvent e);
        bool OnFling(MotionEvent? e1, MotionEvent e2, float velocityX, float velocityY);
        void OnLongPress(MotionEvent e);
        bool OnScroll(MotionEvent? e1, MotionEvent e2, float distanceX, float distanceY);
        void OnShowPress(MotionEvent e);
        bool OnSingleTapUp(MotionEvent e);
    }

    public class SimpleOnGestureListener : Java.Lang.Object, IOnGestureListener
    {
        public virtual bool OnDown(MotionEvent e) => false;
        public virtual bool OnFling(MotionEvent? e1, MotionEvent e2, float velocityX, float velocityY) => false;
        public virtual void OnLongPress(MotionEvent e)
        {
        }
        public virtual bool OnScroll(MotionEvent? e1, MotionEvent e2, float distanceX, float distanceY) => false;
        public virtual void OnShowPress(MotionEvent e)
        {
        }
        public virtual bool OnSingleTapUp(MotionEvent e) => false;
    }

    readonly IOnGestureListener listener;
    MotionEvent? down;
    float lastX;
    float lastY;
    bool scrolling;

    public GestureDetector(Context? context, IOnGestureListener listener)
    {
        this.listener = listener;
    }

    public bool OnTouchEvent(MotionEvent e)
    {
        switch (e.ActionMasked)
        {
            case MotionEventActions.Down:
                down = MotionEvent.Obtain(e);
                lastX = e.GetX();
                lastY = e.GetY();
                scrolling = false;
                return listener.OnDown(e);
            case MotionEventActions.Move:
                if (down == null)
                {
                    return false;
                }
                if (!scrolling && MathF.Abs(e.GetX() - down.GetX()) + MathF.Abs(e.GetY() - down.GetY()) < 8 * Host.Density)
                {
                    return false;
                }
                scrolling = true;
                var dx = lastX - e.GetX();
                var dy = lastY - e.GetY();
                lastX = e.GetX();
                lastY = e.GetY();
                return listener.OnScroll(down, e, dx, dy);
            case MotionEventActions.Up:
                var tapped = down != null && !scrolling && listener.OnSingleTapUp(e);
                down = null;
                return tapped;
            default:
                down = null;
                return false;
        }
    }
}
