// Stand-in for the Android API (Xamarin.Android names): not the platform, only what the app calls.
// A window's root: its view, its focus, where it sits on the screen.
using System;
using Android.Graphics;
using Android.OS;

namespace Android.Views;

internal sealed class ViewRoot
{
    public View? View;
    public View? Focus;
    public readonly Binder Token = new();
    int x;
    int y;
    int screenWidth = -1;
    int screenHeight = -1;

    public void SetView(View? view)
    {
        View?.Attach(null);
        View = view;
        Focus = null;
        if (view != null)
        {
            view.Attach(this);
            view.RequestLayout();
        }
    }

    // An activity fills the screen; a dialog is measured and centred.
    public bool LayoutIfNeeded(int width, int height, bool dialog)
    {
        if (View == null || (!View.IsLayoutRequested && width == screenWidth && height == screenHeight))
        {
            return false;
        }
        screenWidth = width;
        screenHeight = height;
        if (dialog)
        {
            View.Measure(View.MeasureSpec.MakeMeasureSpec(width * 85 / 100, MeasureSpecMode.Exactly),
                View.MeasureSpec.MakeMeasureSpec(height * 80 / 100, MeasureSpecMode.AtMost));
        }
        else
        {
            View.Measure(View.MeasureSpec.MakeMeasureSpec(width, MeasureSpecMode.Exactly),
                View.MeasureSpec.MakeMeasureSpec(height, MeasureSpecMode.Exactly));
        }
        x = (width - View.MeasuredWidth) / 2;
        y = (height - View.MeasuredHeight) / 2;
        View.Layout(0, 0, View.MeasuredWidth, View.MeasuredHeight);
        return true;
    }

    public bool Contains(float px, float py) =>
        View != null && px >= x && px < x + View.Width && py >= y && py < y + View.Height;

    public void Draw(Canvas canvas)
    {
        if (View == null)
        {
            return;
        }
        canvas.Save();
        canvas.Translate(x, y);
        canvas.ClipRect(new RectF(0, 0, View.Width, View.Height));
        View.Draw(canvas);
        canvas.Restore();
    }

    public bool DispatchTouchEvent(MotionEvent e)
    {
        if (View == null)
        {
            return false;
        }
        var local = MotionEvent.Obtain(e);
        local.OffsetLocation(-x, -y);
        return View.DispatchTouchEvent(local);
    }
}
