/*
 * Hosts an Android RecyclerView that fills this view, fed by an adapter holding rows grouped by
 * category. Setting source rebuilds the list source and hands it to the adapter. Reloads and row
 * edits go through the adapter, and scrolling through the recycler. scrollToRow finds a row's
 * position through the adapter's map from row key to flattened index.
 */
using System.Linq;
using Android.Content;
using Android.Util;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using jalrofen.app;
using jalrofen.view;

namespace jalrofen.shafter.droid.view {
	/// <summary>A list with category headers and footers: an Android recycler view that fills the view, fed by the list adapter.</summary>
	class NativeDroidListView<CATEGORY, T> : NativeDroidView, INativeListView<CATEGORY, T> {
		readonly RecyclerView recycler;
		readonly NativeListViewAdapter<CATEGORY, T> adapter;
		/// <summary>
		/// Starts with no rows. The adapter only receives a source when source is assigned.
		/// </summary>
		ListViewSource<CATEGORY, T> _source = new(new (CATEGORY category, string key, T data)[0]);

		public NativeDroidListView(Context context, IAttributeSet attributeSet) : base(context, attributeSet) {
			recycler = new RecyclerView(context);
			// The adapter keeps a reference back to this list view.
			adapter = new NativeListViewAdapter<CATEGORY, T> { parentListView = this };
			AddView(recycler);
			recycler.SetLayoutManager(new LinearLayoutManager(context));
			recycler.SetAdapter(adapter);
		}

		public new PortableListView<CATEGORY, T> portableView {
			get => (PortableListView<CATEGORY, T>)base.portableView;
			set => base.portableView = value;
		}

		/// <summary>
		/// Write-only: each assignment replaces the whole row set rather than merging into it.
		/// </summary>
		public (CATEGORY category, string key, T data)[] source {
			set {
				_source = new ListViewSource<CATEGORY, T>(value);
				adapter.setSource(_source);
			}
		}

		public double _rowHeight = Presentation.Current.RowHeight;
		public double rowHeight { get => _rowHeight; set => _rowHeight = value; }
		public double? sectionHeaderHeight { get; set; }
		public double? sectionFooterHeight { get; set; }
		public bool stickyCells { get; set; }
		public Padding separatorInset { get; set; }

		public void ReloadData() => adapter.NotifyDataSetChanged();

		public void scrollToTop() => recycler.ScrollToPosition(0);

		/// <summary>
		/// These edits go straight to the adapter's _UIThreadUnsafe methods without changing
		/// thread, so callers must already be on the UI thread.
		/// </summary>
		public void deleteRow(string key) => adapter.deleteRow_UIThreadUnsafe(key);

		public void addRow(int position, (string key, T data) entry) => adapter.addRow_UIThreadUnsafe(position, entry);

		public void scrollToRow(string key, bool animated) {
			// A key with no row is ignored.
			if (!adapter.rowKeyToFlattenedIndex.TryGetValue(key, out var position)) return;
			if (animated) recycler.SmoothScrollToPosition(position);
			else recycler.ScrollToPosition(position);
		}

		protected override void OnLayout(bool changed, int l, int t, int r, int b) {
			base.OnLayout(changed, l, t, r, b);
			// After the base layout runs, the recycler is measured to exactly this view's pixel
			// size and placed at its origin, which makes it fill the view.
			recycler.Measure(MeasureSpec.MakeMeasureSpec(r - l, MeasureSpecMode.Exactly), MeasureSpec.MakeMeasureSpec(b - t, MeasureSpecMode.Exactly));
			recycler.Layout(0, 0, r - l, b - t);
		}
	}
}
