using jalrofen.view;

namespace jalrofen.shafter.droid.view {
	/// <summary>A message box shown over the current screen.</summary>
	class NativeDroidAlert : INativeAlert {
	}
}
