// Stand-in for the Android API (Xamarin.Android names): not the platform, only what the app calls.
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;

namespace Android.Widget;

// Takes focus when tapped; typed characters are appended and Del removes the last one.
public class EditText : TextView
{
    readonly Paint line = new() { Color = new Color(0x80, 0x80, 0x80), StrokeWidth = 2 };

    public EditText(Context? context) : this(context, null)
    {
    }

    public EditText(Context? context, IAttributeSet? attrs) : base(context, attrs)
    {
        Focusable = true;
        FocusableInTouchMode = true;
    }

    public override bool OnTouchEvent(MotionEvent e)
    {
        if (e.ActionMasked == MotionEventActions.Up)
        {
            RequestFocus();
        }
        return true;
    }

    public override bool OnKeyDown(Keycode keyCode, KeyEvent? e)
    {
        var text = Text ?? "";
        if (keyCode == Keycode.Del)
        {
            if (text.Length > 0)
            {
                Text = text[..^1];
            }
            return true;
        }
        if (e != null && e.UnicodeChar != 0 && e.UnicodeChar != '\n')
        {
            Append(((char)e.UnicodeChar).ToString());
            return true;
        }
        return false;
    }

    protected override void OnDraw(Canvas canvas)
    {
        base.OnDraw(canvas);
        canvas.DrawLine(0, Height - 1, Width, Height - 1, line);
    }
}
