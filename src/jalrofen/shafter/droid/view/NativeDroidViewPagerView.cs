/*
 * Shows a list of pages in an Android ViewPager that is added as a child and given an adapter
 * holding this view as its parent. setPages rebuilds the page list and the index map together,
 * then notifies the adapter. Layout stretches the pager and every page to this view's size.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Util;
using AndroidX.ViewPager.Widget;
using jalrofen.view;

namespace jalrofen.shafter.droid.view {
	/// <summary>Pages side by side, one screen wide each, in an Android view pager that fills the view.</summary>
	class NativeDroidViewPagerView : NativeDroidView, INativeViewPagerView {
		readonly ViewPager pager;
		readonly NativeViewPagerAdapter adapter;

		public List<IScrollTabPage> _pages { get; } = new();
		/// <summary>
		/// Position of each page keyed by its native view, rebuilt alongside _pages.
		/// </summary>
		public Dictionary<INativeView, int> pageToIndex { get; } = new();

		public NativeDroidViewPagerView(Context context, IAttributeSet attributeSet) : base(context, attributeSet) {
			pager = new ViewPager(context);
			adapter = new NativeViewPagerAdapter { parentView = this };
			AddView(pager);
			pager.Adapter = adapter;
		}

		public int Count => _pages.Count;
		public int CurrentPage => pager.CurrentItem;
		/// <summary>
		/// Current page over the last index: page 2 of 5 gives 2 / 4 = 0.5. With fewer than two
		/// pages it is 0, so there is no division by zero.
		/// </summary>
		public double FractionScrolled => Count > 1 ? (double)CurrentPage / (Count - 1) : 0;
		public IScrollTabPage[] LoadedViews => _pages.ToArray();
		public bool isTransitioning => false;

		public void scrollToPage(int tabIndex, bool animated) => pager.SetCurrentItem(tabIndex, animated);

		public void markAllContentViewsDirty() {
			foreach (var page in _pages) {
				page.refreshModel();
				page.refreshView();
				page.invalidate();
			}
		}

		public void setPages(IScrollTabPage[] pages) {
			_pages.Clear();
			pageToIndex.Clear();
			foreach (var page in pages) {
				// The native view must exist before it serves as the dictionary key below.
				if (page.nativeView == null)
					PortableViewHelper.wireUpInitializeAndCreate(page, portableView.nativeViewFactoryArguments, null);
				pageToIndex[page.nativeView] = _pages.Count;
				_pages.Add(page);
			}
			adapter.NotifyDataSetChanged();
		}

		public void disablePageControl() {
		}

		protected override void OnLayout(bool changed, int l, int t, int r, int b) {
			base.OnLayout(changed, l, t, r, b);
			pager.Measure(MeasureSpec.MakeMeasureSpec(r - l, Android.Views.MeasureSpecMode.Exactly), MeasureSpec.MakeMeasureSpec(b - t, Android.Views.MeasureSpecMode.Exactly));
			pager.Layout(0, 0, r - l, b - t);
			var size = frame.OfSameSize();
			foreach (var page in _pages)
				page.frame = size;
		}
	}
}
