// Stand-in for the Android API (Xamarin.Android names): not the platform, only what the app calls.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;

namespace Android.App;

// Shown as a window over the activity: title, then the message or else the list of items to tap, then the buttons.
public class AlertDialog : Java.Lang.Object
{
    internal readonly ViewRoot Root = new();
    internal readonly bool Cancelable;

    // The buttons' `which`, as Android's DialogInterface numbers them.
    const int ButtonPositive = -1, ButtonNegative = -2, ButtonNeutral = -3;

    AlertDialog(Context context, string? title, string? message, string[]? items, EventHandler<DialogClickEventArgs>? handler, bool cancelable,
        SortedDictionary<int, (string text, EventHandler<DialogClickEventArgs> handler)> buttons)
    {
        Cancelable = cancelable;
        var panel = new Panel(context);
        if (title != null)
        {
            var titleView = new TextView(context) { Text = title };
            titleView.TextPaint.TextSize *= 1.25f;
            panel.AddView(titleView);
        }
        if (message != null)
        {
            panel.AddView(new TextView(context) { Text = message });
        }
        for (var i = 0; message == null && i < (items?.Length ?? 0); i++)
        {
            panel.AddView(new Item(context, this, i, handler) { Text = items![i] });
        }
        // Buttons become extra rows under the items, positive, then negative, then neutral (the
        // sorted which -1, -2, -3 reversed), where Android normally sets them side by side in a
        // button bar.
        foreach (var (which, button) in buttons.Reverse())
        {
            panel.AddView(new Item(context, this, which, button.handler) { Text = button.text });
        }
        Root.SetView(panel);
    }

    public bool IsShowing => Host.Dialogs.Contains(this);

    public void Show()
    {
        if (!IsShowing)
        {
            Host.Dialogs.Add(this);
        }
    }

    public void Dismiss() => Host.Dialogs.Remove(this);

    public class Builder : Java.Lang.Object
    {
        readonly Context context;
        string? title;
        string? message;
        string[]? items;
        EventHandler<DialogClickEventArgs>? handler;
        bool cancelable = true;
        readonly SortedDictionary<int, (string text, EventHandler<DialogClickEventArgs> handler)> buttons = new();

        public Builder(Context context)
        {
            this.context = context;
        }

        public Builder SetTitle(string? title)
        {
            this.title = title;
            return this;
        }

        public Builder SetMessage(string? message)
        {
            this.message = message;
            return this;
        }

        public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler)
        {
            this.items = items;
            this.handler = handler;
            return this;
        }

        public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
        {
            buttons[ButtonPositive] = (text, handler);
            return this;
        }

        public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
        {
            buttons[ButtonNegative] = (text, handler);
            return this;
        }

        public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler)
        {
            buttons[ButtonNeutral] = (text, handler);
            return this;
        }

        public Builder SetCancelable(bool cancelable)
        {
            this.cancelable = cancelable;
            return this;
        }

        public AlertDialog Show()
        {
            var dialog = new AlertDialog(context, title, message, items, handler, cancelable, buttons);
            dialog.Show();
            return dialog;
        }
    }

    // A white column of the dialog's rows.
    sealed class Panel : ViewGroup
    {
        readonly Paint background = new() { Color = new Color(255, 255, 255) };

        public Panel(Context context) : base(context)
        {
            SetWillNotDraw(false);
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            var width = MeasureSpec.GetSize(widthMeasureSpec);
            var height = 0;
            for (var i = 0; i < ChildCount; i++)
            {
                var child = GetChildAt(i)!;
                child.Measure(MeasureSpec.MakeMeasureSpec(width, MeasureSpecMode.Exactly), MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified));
                height += child.MeasuredHeight;
            }
            // Height is capped at the offered size with no scrolling, so rows past it are cut off,
            // unlike Android's dialog, whose list scrolls.
            SetMeasuredDimension(width, Math.Min(height, MeasureSpec.GetSize(heightMeasureSpec)));
        }

        protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
            var y = 0;
            for (var i = 0; i < ChildCount; i++)
            {
                var child = GetChildAt(i)!;
                child.Layout(0, y, right - left, y + child.MeasuredHeight);
                y += child.MeasuredHeight;
            }
        }

        protected override void OnDraw(Canvas canvas) => canvas.DrawRect(new RectF(0, 0, Width, Height), background);
    }

    // One of the items or buttons: a tap picks it and closes the dialog.
    sealed class Item : TextView
    {
        readonly AlertDialog dialog;
        readonly int which;
        readonly EventHandler<DialogClickEventArgs>? handler;

        public Item(Context context, AlertDialog dialog, int which, EventHandler<DialogClickEventArgs>? handler) : base(context)
        {
            this.dialog = dialog;
            this.which = which;
            this.handler = handler;
        }

        /// <summary>
        /// Any touch ending in Up fires, wherever it began, and every event is consumed; the dialog
        /// is dismissed before the handler runs, whereas Android fires only on a click within the
        /// view and calls the listener first.
        /// </summary>
        public override bool OnTouchEvent(MotionEvent e)
        {
            if (e.ActionMasked == MotionEventActions.Up)
            {
                dialog.Dismiss();
                handler?.Invoke(dialog, new DialogClickEventArgs(which));
            }
            return true;
        }
    }
}
