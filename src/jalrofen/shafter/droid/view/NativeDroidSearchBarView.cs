using Android.Content;
using Android.Util;
using jalrofen.view;

namespace jalrofen.shafter.droid.view {
	/// <summary>A search field: editable text that gives up the keyboard when editing ends.</summary>
	class NativeDroidSearchBarView : NativeDroidTextBox, INativeSearchBar {
		public NativeDroidSearchBarView(Context context, IAttributeSet attributeSet) : base(context, attributeSet) {
		}

		/// <summary>
		/// Losing focus ends editing, because the text box takes typed keys only while focused.
		/// </summary>
		public void endEditing() => ClearFocus();
	}
}
