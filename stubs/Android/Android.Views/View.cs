// Stand-in for the Android API (Xamarin.Android names): not the platform, only what the app calls.
using System;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Util;

namespace Android.Views;

// Bounds, a measure/layout pass, a draw pass, a touch pass, focus and keys.
public class View : Java.Lang.Object
{
    internal ViewGroup? parent;
    internal ViewRoot? root;
    bool layoutRequested = true;
    ViewStates visibility = ViewStates.Visible;
    float alpha = 1;

    public View(Context? context)
    {
        Context = context;
    }

    public View(Context? context, IAttributeSet? attrs) : this(context)
    {
    }

    public Context? Context { get; }

    public IViewParent? Parent => parent;

    public int Left { get; private set; }
    public int Top { get; private set; }
    public int Right { get; private set; }
    public int Bottom { get; private set; }
    public int Width => Right - Left;
    public int Height => Bottom - Top;

    public int MeasuredWidth { get; private set; }
    public int MeasuredHeight { get; private set; }

    public int ScrollX { get; private set; }
    public int ScrollY { get; private set; }

    public ViewStates Visibility
    {
        get => visibility;
        set
        {
            if (visibility != value)
            {
                visibility = value;
                RequestLayout();
                Invalidate();
            }
        }
    }

    public float Alpha
    {
        get => alpha;
        set
        {
            alpha = value;
            Invalidate();
        }
    }

    public bool Focusable { get; set; }
    public bool FocusableInTouchMode { get; set; }
    public bool IsFocused => root?.Focus == this;
    public bool IsLayoutRequested => layoutRequested;
    public IBinder? WindowToken => root?.Token;

    public static class MeasureSpec
    {
        const int ModeMask = unchecked((int)0xC0000000);

        public static int MakeMeasureSpec(int size, MeasureSpecMode mode) => (size & ~ModeMask) | ((int)mode & ModeMask);
        public static int GetSize(int measureSpec) => measureSpec & ~ModeMask;
        public static MeasureSpecMode GetMode(int measureSpec) => (MeasureSpecMode)(measureSpec & ModeMask);
    }

    public static int GetDefaultSize(int size, int measureSpec) =>
        MeasureSpec.GetMode(measureSpec) == MeasureSpecMode.Unspecified ? size : MeasureSpec.GetSize(measureSpec);

    /// <summary>
    /// Measure only calls OnMeasure in this stub, while Android's View.measure also throws if
    /// OnMeasure never called SetMeasuredDimension.
    /// </summary>
    public void Measure(int widthMeasureSpec, int heightMeasureSpec) => OnMeasure(widthMeasureSpec, heightMeasureSpec);

    protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec) =>
        SetMeasuredDimension(GetDefaultSize(0, widthMeasureSpec), GetDefaultSize(0, heightMeasureSpec));

    protected void SetMeasuredDimension(int measuredWidth, int measuredHeight)
    {
        MeasuredWidth = measuredWidth;
        MeasuredHeight = measuredHeight;
    }

    public void Layout(int l, int t, int r, int b)
    {
        var changed = l != Left || t != Top || r != Right || b != Bottom;
        Left = l;
        Top = t;
        Right = r;
        Bottom = b;
        // OnLayout runs on every call here, while Android skips it when the bounds are unchanged
        // and no layout was requested.
        OnLayout(changed, l, t, r, b);
        layoutRequested = false;
    }

    protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom)
    {
    }

    public virtual void RequestLayout()
    {
        layoutRequested = true;
        if (parent != null && !parent.IsLayoutRequested)
        {
            parent.RequestLayout();
        }
    }

    // The whole window is drawn again when the host settles, as the next frame.
    public void Invalidate() => Android.App.Host.Invalidated = true;

    public void ScrollTo(int x, int y)
    {
        // Scrolling here neither redraws nor calls OnScrollChanged, unlike Android, which
        // invalidates the view when the offset changes.
        ScrollX = x;
        ScrollY = y;
    }

    public void ScrollBy(int x, int y) => ScrollTo(ScrollX + x, ScrollY + y);

    bool willNotDraw;

    // A view that will not draw (a view group's default) skips its OnDraw and draws only its children.
    public void SetWillNotDraw(bool willNotDraw) => this.willNotDraw = willNotDraw;

    public virtual void Draw(Canvas canvas)
    {
        if (!willNotDraw)
        {
            OnDraw(canvas);
        }
        DispatchDraw(canvas);
    }

    protected virtual void OnDraw(Canvas canvas)
    {
    }

    protected virtual void DispatchDraw(Canvas canvas)
    {
    }

    public virtual bool DispatchTouchEvent(MotionEvent e) => OnTouchEvent(e);

    public virtual bool OnTouchEvent(MotionEvent e) => false;

    public virtual bool DispatchKeyEvent(KeyEvent e) =>
        e.Action == KeyEventActions.Down ? OnKeyDown(e.KeyCode, e) : OnKeyUp(e.KeyCode, e);

    public virtual bool OnKeyDown(Keycode keyCode, KeyEvent? e) => false;

    public virtual bool OnKeyUp(Keycode keyCode, KeyEvent? e) => false;

    // A touch screen is in touch mode: only a view focusable in touch mode takes the focus.
    public bool RequestFocus()
    {
        // Visibility is not checked here, while Android refuses focus to a view that is not
        // visible.
        if (!Focusable || !FocusableInTouchMode || root == null)
        {
            return false;
        }
        root.Focus = this;
        return true;
    }

    public virtual void ClearFocus()
    {
        if (IsFocused)
        {
            root!.Focus = null;
        }
    }

    internal virtual void Attach(ViewRoot? viewRoot)
    {
        if (viewRoot == null && root?.Focus == this)
        {
            root.Focus = null;
        }
        root = viewRoot;
    }
}
