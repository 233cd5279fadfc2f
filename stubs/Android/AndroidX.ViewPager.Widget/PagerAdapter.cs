// Stand-in for the Android API (Xamarin.Android names): not the platform, only what the app calls.
using System;
using Android.Views;

namespace AndroidX.ViewPager.Widget;

public abstract class PagerAdapter : Java.Lang.Object
{
    public const int PositionUnchanged = -1;
    public const int PositionNone = -2;

    internal ViewPager? owner;

    public abstract int Count { get; }

    public abstract bool IsViewFromObject(View view, Java.Lang.Object @object);

    public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position) => throw new NotSupportedException("InstantiateItem");

    public virtual void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object) => throw new NotSupportedException("DestroyItem");

    public virtual int GetItemPosition(Java.Lang.Object @object) => PositionUnchanged;

    public void NotifyDataSetChanged() => owner?.DataSetChanged();
}
