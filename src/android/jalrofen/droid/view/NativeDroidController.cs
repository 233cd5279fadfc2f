using Android.OS;
using jalrofen.core.droid.app;
using jalrofen.view;

namespace jalrofen.shafter.droid.view {
	/// <summary>
	/// An activity that shows a portable controller's view: it hands the back button to the controller, and
	/// when it comes back to the top it passes the result of the screen that popped to the pop action.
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
				NativeDroidUIFramework.popResult = default;
				popAction(result);
			}
		}

		protected override void OnDestroy() {
			portableController?.unwireEvents();
			portableController?.destroy();
			portableController = null;
			base.OnDestroy();
		}

		public override void OnBackPressed() {
			if (portableController != null)
				portableController.backButtonPressed();
			else
				base.OnBackPressed();
		}

		public void goBack(object result) {
			NativeDroidUIFramework.popResult = result;
			Finish();
		}
	}
}
