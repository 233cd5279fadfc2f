// Stand-in for the Android API (Xamarin.Android names): not the platform, only what the app calls.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Util;
using Android.Views;

namespace AndroidX.ViewPager.Widget;

// Pages side by side, the current one and its neighbours instantiated; a drag past a third of the width turns the page.
public class ViewPager : ViewGroup
{
    readonly List<(Java.Lang.Object page, int position)> items = new();
    PagerAdapter? adapter;
    int current;
    float downX;
    float lastX;
    bool dragging;

    public ViewPager(Context? context) : this(context, null)
    {
    }

    public ViewPager(Context? context, IAttributeSet? attrs) : base(context, attrs)
    {
    }

    public PagerAdapter? Adapter
    {
        get => adapter;
        set
        {
            foreach (var item in items)
            {
                adapter?.DestroyItem(this, item.position, item.page);
            }
            items.Clear();
            if (adapter != null)
            {
                adapter.owner = null;
            }
            adapter = value;
            if (adapter != null)
            {
                adapter.owner = this;
            }
            current = 0;
            RequestLayout();
        }
    }

    public int CurrentItem
    {
        get => current;
        set => SetCurrentItem(value, true);
    }

    /// <summary>
    /// The smoothScroll flag is ignored and the page jumps on the next layout, where Android
    /// animates the scroll when the flag is true.
    /// </summary>
    public void SetCurrentItem(int item, bool smoothScroll)
    {
        current = Math.Clamp(item, 0, Math.Max(0, (adapter?.Count ?? 0) - 1));
        RequestLayout();
    }

    internal void DataSetChanged()
    {
        for (var i = items.Count - 1; i >= 0; i--)
        {
            var (page, position) = items[i];
            var now = adapter!.GetItemPosition(page);
            if (now == PagerAdapter.PositionNone)
            {
                items.RemoveAt(i);
                adapter.DestroyItem(this, position, page);
            }
            else if (now != PagerAdapter.PositionUnchanged)
            {
                items[i] = (page, now);
            }
        }
        SetCurrentItem(current, false);
    }

    /// <summary>
    /// Keeps exactly one page on each side, which is Android's default offscreen limit, and offers
    /// no way to change it. It never calls the adapter's StartUpdate, FinishUpdate or
    /// SetPrimaryItem, which Android's populate does.
    /// </summary>
    void Populate()
    {
        if (adapter == null)
        {
            return;
        }
        for (var i = items.Count - 1; i >= 0; i--)
        {
            var (page, position) = items[i];
            if (Math.Abs(position - current) > 1 || position >= adapter.Count)
            {
                items.RemoveAt(i);
                adapter.DestroyItem(this, position, page);
            }
        }
        for (var position = Math.Max(0, current - 1); position <= Math.Min(adapter.Count - 1, current + 1); position++)
        {
            if (!items.Exists(item => item.position == position))
            {
                items.Add((adapter.InstantiateItem(this, position), position));
            }
        }
    }

    protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec) =>
        SetMeasuredDimension(GetDefaultSize(0, widthMeasureSpec), GetDefaultSize(0, heightMeasureSpec));

    protected override void OnLayout(bool changed, int l, int t, int r, int b)
    {
        Populate();
        int width = r - l, height = b - t;
        for (var i = 0; i < ChildCount; i++)
        {
            var child = GetChildAt(i)!;
            var item = items.Find(it => adapter!.IsViewFromObject(child, it.page));
            if (item.page == null)
            {
                continue;
            }
            child.Measure(MeasureSpec.MakeMeasureSpec(width, MeasureSpecMode.Exactly), MeasureSpec.MakeMeasureSpec(height, MeasureSpecMode.Exactly));
            child.Layout(item.position * width, 0, (item.position + 1) * width, height);
        }
        if (!dragging)
        {
            ScrollTo(current * width, 0);
        }
    }

    public override bool OnInterceptTouchEvent(MotionEvent ev)
    {
        switch (ev.ActionMasked)
        {
            case MotionEventActions.Down:
                downX = lastX = ev.GetX();
                dragging = false;
                break;
            case MotionEventActions.Move when !dragging && MathF.Abs(ev.GetX() - downX) > 8 * Host.Density:
                dragging = true;
                lastX = ev.GetX();
                break;
        }
        return dragging;
    }

    public override bool OnTouchEvent(MotionEvent e)
    {
        switch (e.ActionMasked)
        {
            case MotionEventActions.Move:
                var last = Math.Max(0, (adapter?.Count ?? 1) - 1) * Width;
                ScrollTo(Math.Clamp(ScrollX + (int)(lastX - e.GetX()), 0, last), 0);
                break;
            case MotionEventActions.Up:
            case MotionEventActions.Cancel:
                var offset = ScrollX - current * Width;
                dragging = false;
                // Only the drag distance decides: more than a third of the width turns one page.
                // Android also weighs the fling velocity.
                SetCurrentItem(offset > Width / 3 ? current + 1 : offset < -Width / 3 ? current - 1 : current, true);
                break;
        }
        lastX = e.GetX();
        return true;
    }
}
