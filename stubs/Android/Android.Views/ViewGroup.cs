// Stand-in for the Android API (Xamarin.Android names): not the platform, only what the app calls.
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Util;

namespace Android.Views;

// Children drawn translated by their position less the scroll; touches go to the child under the point.
public abstract class ViewGroup : View, IViewParent
{
    readonly List<View> children = new();
    View? touchTarget;
    bool disallowIntercept;

    protected ViewGroup(Context? context) : this(context, null)
    {
    }

    protected ViewGroup(Context? context, IAttributeSet? attrs) : base(context, attrs)
    {
        SetWillNotDraw(true);
    }

    public int ChildCount => children.Count;

    public View? GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;

    public virtual void AddView(View? child)
    {
        // A null child is ignored here; Android's AddView throws an argument exception instead.
        if (child == null)
        {
            return;
        }
        // A child that already has a parent is quietly moved here; Android throws an illegal-state
        // exception until it is removed from its old parent.
        child.parent?.RemoveView(child);
        children.Add(child);
        child.parent = this;
        child.Attach(root);
        child.RequestLayout();
        RequestLayout();
    }

    public virtual void RemoveView(View? view)
    {
        if (view == null || !children.Remove(view))
        {
            return;
        }
        if (touchTarget == view)
        {
            touchTarget = null;
        }
        view.parent = null;
        view.Attach(null);
        RequestLayout();
    }

    public virtual void RemoveAllViews()
    {
        foreach (var child in children.ToArray())
        {
            RemoveView(child);
        }
    }

    protected abstract override void OnLayout(bool changed, int l, int t, int r, int b);

    protected override void DispatchDraw(Canvas canvas)
    {
        foreach (var child in children.ToArray())
        {
            if (child.Visibility != ViewStates.Visible || child.Alpha <= 0)
            {
                continue;
            }
            if (child.Alpha < 1)
            {
                using var layer = new SkiaSharp.SKPaint { Color = SkiaSharp.SKColors.Black.WithAlpha((byte)(child.Alpha * 255)) };
                canvas.SK.SaveLayer(layer);
            }
            canvas.Save();
            canvas.Translate(child.Left - ScrollX, child.Top - ScrollY);
            canvas.ClipRect(new RectF(0, 0, child.Width, child.Height));
            child.Draw(canvas);
            canvas.Restore();
            if (child.Alpha < 1)
            {
                canvas.Restore();
            }
        }
    }

    public virtual bool OnInterceptTouchEvent(MotionEvent ev) => false;

    public virtual void RequestDisallowInterceptTouchEvent(bool disallowIntercept)
    {
        this.disallowIntercept = disallowIntercept;
        parent?.RequestDisallowInterceptTouchEvent(disallowIntercept);
    }

    public override bool DispatchTouchEvent(MotionEvent e)
    {
        var action = e.ActionMasked;
        if (action == MotionEventActions.Down)
        {
            touchTarget = null;
            disallowIntercept = false;
        }

        var intercepted = action == MotionEventActions.Down || touchTarget != null
            ? !disallowIntercept && OnInterceptTouchEvent(e)
            : true;

        if (!intercepted && action == MotionEventActions.Down)
        {
            var x = e.GetX() + ScrollX;
            var y = e.GetY() + ScrollY;
            for (var i = children.Count - 1; i >= 0; i--)
            {
                var child = children[i];
                if (child.Visibility == ViewStates.Visible && x >= child.Left && x < child.Right && y >= child.Top && y < child.Bottom
                    && DispatchToChild(child, e, action))
                {
                    touchTarget = child;
                    return true;
                }
            }
        }

        if (touchTarget == null)
        {
            return base.DispatchTouchEvent(e);
        }

        var target = touchTarget;
        if (intercepted)
        {
            touchTarget = null;
            DispatchToChild(target, e, MotionEventActions.Cancel);
            return true;
        }
        if (action == MotionEventActions.Up || action == MotionEventActions.Cancel)
        {
            touchTarget = null;
        }
        return DispatchToChild(target, e, action);
    }

    bool DispatchToChild(View child, MotionEvent e, MotionEventActions action)
    {
        // The copy carries one pointer and no meta state; Android's dispatch keeps every pointer
        // and the original meta state.
        var copy = MotionEvent.Obtain(e.DownTime, e.EventTime, action, e.GetX(), e.GetY(), MetaKeyStates.None);
        copy.OffsetLocation(ScrollX - child.Left, ScrollY - child.Top);
        copy.RawX = e.RawX;
        copy.RawY = e.RawY;
        return child.DispatchTouchEvent(copy);
    }

    internal override void Attach(ViewRoot? viewRoot)
    {
        base.Attach(viewRoot);
        foreach (var child in children)
        {
            child.Attach(viewRoot);
        }
    }
}
