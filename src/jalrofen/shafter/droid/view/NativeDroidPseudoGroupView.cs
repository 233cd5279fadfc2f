using Android.Content;
using Android.Util;
using jalrofen.view;

namespace jalrofen.shafter.droid.view {
	/// <summary>The native view of a portable group view: a plain view that also takes the keyboard when asked.</summary>
	class NativeDroidPseudoGroupView : NativeDroidView, IPlainNativeGroupView {
		public NativeDroidPseudoGroupView(Context context, IAttributeSet attributeSet) : base(context, attributeSet) {
		}

		/// <summary>
		/// The view takes keys only while focusable, so the flag is its Focusable.
		/// </summary>
		public bool acceptKeyboardEvents {
			get => Focusable;
			set => Focusable = value;
		}
	}
}
