// Stand-in for the Android API (Xamarin.Android names): not the platform, only what the app calls.
using System;
using Android.App;
using Android.Content;
using Android.Util;
using Android.Views;

namespace AndroidX.RecyclerView.Widget;

// A vertical list: one view holder per item, stacked by its layout manager (none: no layout), scrolled by dragging.
public class RecyclerView : ViewGroup
{
    Adapter? adapter;
    LayoutManager? layoutManager;
    bool dataChanged;
    int contentHeight;
    float downY;
    float lastY;
    bool dragging;

    public RecyclerView(Context? context) : this(context, null)
    {
    }

    public RecyclerView(Context? context, IAttributeSet? attrs) : base(context, attrs)
    {
    }

    public void SetAdapter(Adapter? adapter)
    {
        if (this.adapter != null)
        {
            this.adapter.owner = null;
        }
        this.adapter = adapter;
        if (adapter != null)
        {
            adapter.owner = this;
        }
        DataChanged();
    }

    public Adapter? GetAdapter() => adapter;

    public void SetLayoutManager(LayoutManager? layoutManager)
    {
        this.layoutManager = layoutManager;
        RequestLayout();
    }

    internal void DataChanged()
    {
        dataChanged = true;
        RequestLayout();
    }

    protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec) =>
        SetMeasuredDimension(GetDefaultSize(0, widthMeasureSpec), GetDefaultSize(0, heightMeasureSpec));

    protected override void OnLayout(bool changed, int l, int t, int r, int b)
    {
        if (layoutManager == null)
        {
            return;
        }
        if (dataChanged)
        {
            dataChanged = false;
            RemoveAllViews();
            // Every item gets a new view holder on each data change, even off screen; Android's
            // RecyclerView creates and recycles holders only for items in view.
            for (var position = 0; position < (adapter?.ItemCount ?? 0); position++)
            {
                var holder = adapter!.OnCreateViewHolder(this, adapter.GetItemViewType(position));
                adapter.OnBindViewHolder(holder, position);
                AddView(holder.ItemView);
            }
        }
        // Any layout manager gives this same vertical stack; its type and orientation are never
        // read.
        var y = 0;
        for (var i = 0; i < ChildCount; i++)
        {
            var child = GetChildAt(i)!;
            child.Measure(MeasureSpec.MakeMeasureSpec(r - l, MeasureSpecMode.Exactly), MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified));
            child.Layout(0, y, r - l, y + child.MeasuredHeight);
            y += child.MeasuredHeight;
        }
        contentHeight = y;
        if (pendingScrollPosition is int scrollPosition && scrollPosition < ChildCount)
        {
            pendingScrollPosition = null;
            var item = GetChildAt(scrollPosition)!;
            ScrollTo(0, Math.Min(item.Top, Math.Max(ScrollY, item.Bottom - Height)));
        }
        ScrollClamped(0);
    }

    public override bool OnInterceptTouchEvent(MotionEvent ev)
    {
        switch (ev.ActionMasked)
        {
            case MotionEventActions.Down:
                downY = lastY = ev.GetY();
                dragging = false;
                break;
            case MotionEventActions.Move when !dragging && MathF.Abs(ev.GetY() - downY) > 8 * Host.Density:
                dragging = true;
                lastY = ev.GetY();
                break;
        }
        return dragging;
    }

    public override bool OnTouchEvent(MotionEvent e)
    {
        if (e.ActionMasked == MotionEventActions.Move)
        {
            ScrollClamped((int)(lastY - e.GetY()));
        }
        lastY = e.GetY();
        // Lifting the finger stops the scroll at once; there is no fling, where Android keeps
        // scrolling with the release velocity.
        if (e.ActionMasked is MotionEventActions.Up or MotionEventActions.Cancel)
        {
            dragging = false;
        }
        return true;
    }

    void ScrollClamped(int dy) => ScrollTo(0, Math.Clamp(ScrollY + dy, 0, Math.Max(0, contentHeight - Height)));

    int? pendingScrollPosition;

    // Scrolls only as far as brings the item at the position into view (clamped to the list), after the next layout.
    public void ScrollToPosition(int position)
    {
        pendingScrollPosition = position;
        RequestLayout();
    }

    // No animation here: jumps as ScrollToPosition does.
    public void SmoothScrollToPosition(int position) => ScrollToPosition(position);

    public abstract class LayoutManager : Java.Lang.Object
    {
    }

    public abstract class Adapter : Java.Lang.Object
    {
        internal RecyclerView? owner;

        public abstract int ItemCount { get; }

        public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);

        public abstract void OnBindViewHolder(ViewHolder holder, int position);

        public virtual int GetItemViewType(int position) => 0;

        public void NotifyDataSetChanged() => owner?.DataChanged();

        /// <summary>
        /// Inserts and removals rebuild the whole list like a full data change, with no item
        /// animation.
        /// </summary>
        public void NotifyItemInserted(int position) => owner?.DataChanged();

        public void NotifyItemRemoved(int position) => owner?.DataChanged();
    }

    public abstract class ViewHolder : Java.Lang.Object
    {
        protected ViewHolder(View itemView)
        {
            ItemView = itemView;
        }

        public View ItemView { get; }
    }
}
