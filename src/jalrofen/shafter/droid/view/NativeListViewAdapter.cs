/*
 * Flattens a categorised list source into a single list of RecyclerView rows: for each category a
 * header, its cells, then a footer. OnBindViewHolder binds portable views to reusable native cell
 * views. It creates a portable view through the parent list view's generators, or reuses the one
 * already attached to a plain cell. Row clicks go to the parent's callbacks and move the single
 * tracked selection. Rows can also be removed or inserted one at a time, with the matching
 * RecyclerView notifications.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using jalrofen.app;
using jalrofen.util.collections;
using jalrofen.utils;
using jalrofen.view;
using static jalrofen.analytics.AnalyticsUtils;
using static jalrofen.system.Conditions;

namespace jalrofen.shafter.droid.view {
	class NativeListViewAdapter<CATEGORY, T> : RecyclerView.Adapter {
		[Weak] public NativeDroidListView<CATEGORY, T> parentListView;

		[Weak] PortableCellView lastRowSelection;

		/// <summary>
		/// One entry per displayed row, in display order; position in this list is the RecyclerView
		/// adapter position.
		/// </summary>
		List<(string key, object entry, ReusableRowType type, string cellTypeId)> shadowViewRows =
			new();
		/// <summary>
		/// Maps each cell key to its position in the flattened list, counting headers and footers.
		/// </summary>
		public Dictionary<string, int> rowKeyToFlattenedIndex { get; } = new();
		public Dictionary<string, int> cellTypeIdStringToInt = new();

		public override int ItemCount => shadowViewRows.Count;

		public override int GetItemViewType(int position) {
			var (_, _, _, cellTypeId) = shadowViewRows[position];
			return getIdForKey(cellTypeId);
		}

		/// <summary>
		/// View type ids are handed out in the order the type strings are first seen. If "header"
		/// is met first it gets 0, and then "cell" gets 1.
		/// </summary>
		int getIdForKey(string cellTypeId) {
			if (!cellTypeIdStringToInt.TryGetValue(cellTypeId, out var id)) {
				int newId = cellTypeIdStringToInt.Count;
				cellTypeIdStringToInt[cellTypeId] = newId;
				return newId;
			}
			return id;
		}

		public override void OnBindViewHolder(RecyclerView.ViewHolder viewHolder, int position) {
			var itemView = viewHolder.ItemView;
			var cellUpdate = parentListView.portableView.UpdateCell;
			var factoryArgs = parentListView.portableView.nativeViewFactoryArguments;
			var rowInfo = shadowViewRows[position];
			var reusableNativeView = (NativeDroidCellView)itemView;
			var isSimpleCell = rowInfo.type == ReusableRowType.Cell;

			IPortableStrongReferenceView pcell;
			// Only plain cells reuse the portable view already attached to a native view of the
			// same row type. Headers and footers always get a newly created portable view.
			if (reusableNativeView.reusableRowType == rowInfo.type && isSimpleCell) {
				pcell = (IPortableStrongReferenceView)reusableNativeView.portableView;
			}
			else {
				// A native view that has been bound before is reset and unwired before a new
				// portable view is attached to it.
				if (reusableNativeView.reusableRowType.HasValue) {
					reusableNativeView.reset();
					reusableNativeView.unwireEvents();
				}

				pcell = createPortableView(rowInfo.type, rowInfo.entry);
				if (pcell != null) {
					IPortableView pcv = pcell;
					INativeView e = reusableNativeView;
					PortableViewHelper.wireUpInitializeAndCreate(pcv, factoryArgs, e);
				}

				reusableNativeView.wireEvents();
				reusableNativeView.reusableRowType = rowInfo.type;
			}

			if (pcell != null) {
				PortableViewHelper.wireEvents(pcell);
				pcell.recycle();

				if (isSimpleCell) {
					// An UpdateCell callback that returns true marks this row as selected and
					// makes it the tracked selection.
					if (cellUpdate?.Invoke(pcell, (T)rowInfo.entry, position) == true) {
						lastRowSelection = pcell as PortableCellView;
						lastRowSelection?.setSelected(true);
					}
				}
			}

			// Clicks on headers and footers do nothing. A cell click reports the row, signals user
			// interaction, then moves the selection to this view.
			reusableNativeView.cellClickCallback = () => {
				if (!isSimpleCell) return;
				var self = parentListView?.portableView;
				if (pcell is not null)
					self?.onRowClicked?.Invoke((PortableCellView)pcell, (T)rowInfo.entry);
				self?.UserInteracted?.Invoke(self);
				this.updateSelectionState(reusableNativeView);
			};

			switch (rowInfo.type) {
				case ReusableRowType.Cell:
					reusableNativeView.heightOverride = (int?)(parentListView?._rowHeight);
					break;
				case ReusableRowType.Header:
					reusableNativeView.heightOverride =
						(int?)(parentListView?.sectionHeaderHeight ?? Presentation.Current.RowHeight);
					break;
				// With no footer height set, the footer is 0.15 of the presentation row height.
				// For example, a row height of 40 gives 6.
				case ReusableRowType.Footer:
					reusableNativeView.heightOverride =
						(int?)(parentListView?.sectionFooterHeight ?? 0.15 * Presentation.Current.RowHeight);
					break;
			}
		}

		IPortableStrongReferenceView createPortableView(ReusableRowType type, object entry) {
			var createCell = parentListView.portableView.CreateCell;
			var createHeader = parentListView.portableView.HeaderGenerator;
			var createFooter = parentListView.portableView.FooterGenerator;
			switch (type) {
				case ReusableRowType.Cell:
					return createCell?.Invoke(parentListView.portableView, (T)entry);
				case ReusableRowType.Header:
					return createHeader((CATEGORY)entry);
				case ReusableRowType.Footer:
					return createFooter((CATEGORY)entry);
				default:
					return assert.thisNeverReturns<IPortableStrongReferenceView>("This never happens, seriously.");
			}
		}

		/// <summary>
		/// Keeps at most one selected cell: the previous one loses selection and hover before the
		/// new one is selected. Passing null just clears the previous selection.
		/// </summary>
		public void updateSelectionState(NativeDroidCellView maybeNView) {
			var cellView = maybeNView?.portableView as PortableCellView;
			if (lastRowSelection != cellView) {
				lastRowSelection?.setSelected(false);
				lastRowSelection?.setHover(false);
				cellView?.setSelected(true);
				lastRowSelection = cellView;
			}
		}

		public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int position) {
			View createView() {
				var args = parentListView.portableView.nativeViewFactoryArguments as NativeDroidViewFactoryArguments;
				return new NativeDroidCellView(args.context, args.attributeSet);
			}

			return new SimpleViewHolder(createView());
		}

		/// <summary>
		/// For one category with cells a and b, the rows become header(0), a(1), b(2), footer(3),
		/// and rowKeyToFlattenedIndex gets a→1 and b→2.
		/// </summary>
		public void setSource(ListViewSource<CATEGORY, T> source) {
			var allRows = new List<(string, object, ReusableRowType, string)>();
			int index = 0;
			foreach (var category in source.Keys) {
				allRows.Add((category.ToString(), category, ReusableRowType.Header, "header"));
				index++;
				//^ Accounts for header
				foreach ((string k, T t) in source[category]) {
					allRows.Add((k, t, ReusableRowType.Cell, getCellTypeId(k)));
					rowKeyToFlattenedIndex[k] = index;
					index++;
				}

				allRows.Add((category.ToString(), category, ReusableRowType.Footer, "footer"));
				index++;
				//^ Accounts for footer
			}

			shadowViewRows = allRows;
		}

		/// <summary>
		/// Removes the first row whose key equals key. If none matches, nothing changes.
		/// </summary>
		public void deleteRow_UIThreadUnsafe(string key) {
			var index = shadowViewRows.map((r, index) => (r.Item1, index)).filter(a => a.Item1 == key).map(a => (int?)a.Item2).first()
				;
			if (index == null) return;
			shadowViewRows.RemoveAt(index.Value);
			NotifyItemRemoved(index.Value);
		}

		public void addRow_UIThreadUnsafe(int position, (string, T) entry) {
			// The new cell goes directly after position.
			var newIndex = position + 1;
			shadowViewRows.Insert(newIndex, (entry.Item1, entry.Item2, ReusableRowType.Cell, getCellTypeId(entry.Item1)));
			NotifyItemInserted(newIndex);
		}

		/// <summary>
		/// With stickyCells, each key gets its own view type, so a native view is recycled only for
		/// rows with that same key.
		/// </summary>
		string getCellTypeId(string key) {
			if (parentListView.stickyCells)
				return $"cell:{key}";
			return "cell";
		}
	}

	class SimpleViewHolder : RecyclerView.ViewHolder {
		public SimpleViewHolder(View itemView) : base(itemView) {
		}
	}
}
