using Android.OS;
using Android.Views;
using jalrofen.core.droid.app;
using jalrofen.view;

namespace jalrofen.shafter.droid.view {
	/// <summary>
	/// An activity that shows a portable controller's view: it hands the back button to the controller, and
	/// when it comes back to the top it passes the result of the screen that popped to the pop action and lets the
	/// controller refresh its view; the keys that no focused view takes go to the controller.
	/// </summary>
	abstract class NativeDroidController : ActivityEx, INativeController {
		public IPortableController portableController { get; set; }
		public IPortableView portableView { get; set; }

		protected override void OnCreate(Bundle savedInstanceState) {
			base.OnCreate(savedInstanceState);
			DroidUIDevice.updateCache();
		}

		protected override void OnResume() {
			base.OnResume();
			var popAction = NativeDroidUIFramework.Current.getDelegatePopAction();
			if (popAction != null) {
				var result = NativeDroidUIFramework.popResult;
				// The result is cleared before the action runs, so it is passed on only once.
				NativeDroidUIFramework.popResult = default;
				popAction(result);
			}
			portableController?.viewWillAppear();
			portableController?.onUpdateViewModel();
		}

		public override bool OnKeyDown(Keycode keyCode, KeyEvent e) {
			SpecialKey? key = keyCode switch {
				Keycode.Del => SpecialKey.backspace,
				Keycode.ForwardDel => SpecialKey.delete,
				Keycode.Tab => SpecialKey.tab,
				Keycode.Enter => SpecialKey.enter,
				Keycode.Escape => SpecialKey.esc,
				Keycode.DpadLeft => SpecialKey.left,
				Keycode.DpadRight => SpecialKey.right,
				_ => null
			};
			// Only keys with no special-key mapping are sent as characters. A UnicodeChar of 0
			// means the key makes no character.
			var characters = key == null && e?.UnicodeChar > 0 ? ((char)e.UnicodeChar).ToString() : null;
			// Keys the controller declines, or that map to nothing, go on to the base activity.
			if ((key != null || characters != null) && portableController != null && portableController.onKeyInput(characters, key))
				return true;
			return base.OnKeyDown(keyCode, e);
		}

		protected override void OnDestroy() {
			// Events are unwired before destroy, so no callback reaches a destroyed controller.
			portableController?.unwireEvents();
			portableController?.destroy();
			portableController = null;
			base.OnDestroy();
		}

		/// <summary>
		/// The controller decides what back does. The default back behaviour runs only when there
		/// is no controller.
		/// </summary>
		public override void OnBackPressed() {
			if (portableController != null)
				portableController.backButtonPressed();
			else
				base.OnBackPressed();
		}

		public void goBack(object result) {
			// The result is kept statically until the activity below resumes and hands it to its
			// pop action.
			NativeDroidUIFramework.popResult = result;
			Finish();
		}
	}
}
