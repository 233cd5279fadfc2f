using Android.Content;
using Android.Util;
using jalrofen.view;

namespace jalrofen.shafter.droid.view {
	/// <summary>What an Android view is created with: its context (the activity) and its attributes.</summary>
	class NativeDroidViewFactoryArguments : INativeViewFactoryArguments {
		public Context context { get; set; }
		/// <summary>
		/// This is left null when only the activity is given, as for pushed screens.
		/// </summary>
		public IAttributeSet attributeSet { get; set; }
	}
}
