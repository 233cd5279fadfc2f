/*
 * Adapts the parent pager view's page list to Android's PagerAdapter, adding and removing each
 * page's native view from the container as the pager asks.
 */
using Android.Views;
using AndroidX.ViewPager.Widget;
using jalrofen.view;
using Java.Lang;

namespace jalrofen.shafter.droid.view {
	class NativeViewPagerAdapter : PagerAdapter {
		[Weak] public NativeDroidViewPagerView parentView;

		public override int Count => parentView?._pages.Count ?? 0;

		/// <summary>
		/// Pages missing from pageToIndex, or with no parent, report PositionNone, which tells the
		/// pager to drop them.
		/// </summary>
		public override int GetItemPosition(Object objectValue) {
			var pager = parentView;
			if (pager != null && objectValue is INativeView v) {
				var res = pager.pageToIndex.TryGetValue(v, out int index);
				if (res) return index;
			}

			return PositionNone;
		}

		public override bool IsViewFromObject(View view, Object objectValue) {
			return view == objectValue;
		}

		/// <summary>
		/// The native view itself serves as the page key, which is why IsViewFromObject compares by
		/// identity.
		/// </summary>
		public override Object InstantiateItem(ViewGroup container, int position) {
			var view = parentView?._pages[position]?.nativeView as View;
			container.AddView(view);
			return view;
		}

		public override void DestroyItem(ViewGroup container, int position, Object objectValue) {
			var view = objectValue as View;
			container.RemoveView(view);
		}
	}
}
