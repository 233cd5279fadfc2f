using System;
using System.Linq;
using Android.OS;
using Android.Views;
using jalrofen.core.droid.app;
using jalrofen.view;

namespace jalrofen.shafter.droid.view {
	/// <summary>The activity a pushed screen runs in: it creates the portable controller named in its intent and shows its view.</summary>
	class NativeDroidPushableActivityController : NativeDroidController {
		protected override void OnCreate(Bundle savedInstanceState) {
			base.OnCreate(savedInstanceState);
			var typeName = Intent.Extras.GetString(NativeDroidUIFramework.controllerKey);
			// The type is looked up in this assembly first, then in every loaded assembly. First
			// throws when no assembly has the type.
			var type = GetType().Assembly.GetType(typeName)
				?? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName)).First(t => t != null);
			// nonPublic lets controllers with non-public parameterless constructors be created.
			var controller = (IPortableController)Activator.CreateInstance(type, nonPublic: true);
			var (userContext, context) = NativeDroidUIFramework.currentContext;
			controller.userContext = userContext;
			controller.contextData = context;
			controller.nativeController = this;
			controller.initializeNativeController();
			controller.create();
			controller.createAndSetNativeView(new NativeDroidViewFactoryArguments { context = this });
			// createAndSetNativeView set portableView, so the whole view tree is styled before any
			// event is wired.
			PortableViewHelper.runRecursively(portableView, v => v.style());
			// The view is wired before its model loads and before it shows its first state (ResultsActivity's pages
			// take the results its wired callbacks receive as the model loads).
			controller.wireEvents();
			controller.onUpdateViewModel();
			controller.initView();
			// The content view is set only after the first model and view state are in place.
			SetContentView((View)portableView.nativeView);
		}
	}
}
