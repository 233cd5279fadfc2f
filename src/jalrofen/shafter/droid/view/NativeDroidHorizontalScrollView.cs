/*
 * Reuses the vertical scroll view's drag handling, clamping and scroll notification. Overriding
 * horizontal makes it read touches along x and scroll along x.
 */
using Android.Content;
using Android.Util;
using jalrofen.view;

namespace jalrofen.shafter.droid.view {
	/// <summary>A view whose content scrolls sideways by dragging.</summary>
	class NativeDroidHorizontalScrollView : NativeDroidVerticalScrollView, INativeHorizontalScrollView {
		public NativeDroidHorizontalScrollView(Context context, IAttributeSet attributeSet) : base(context, attributeSet) {
		}

		protected override bool horizontal => true;
	}
}
