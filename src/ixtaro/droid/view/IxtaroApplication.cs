using System;
using Android.Runtime;
using jalrofen.analytics;
using jalrofen.app;
using jalrofen.core.droid.app;
using jalrofen.services;

namespace ixtaro.droid.view {
	/// <summary>
	/// The app's Android application: on start it sets up the platform for its product, initializes the app,
	/// starts the background services and then lets the activities waiting on the start (the splash screen) go on.
	/// </summary>
	abstract class IxtaroApplication : Android.App.Application {
		public static DelayedEventService onInitComplete { get; } = new DelayedEventService();

		protected abstract IxtaroProduct ixtaroProduct { get; }

		protected IxtaroApplication(IntPtr javaReference, JniHandleOwnership transfer)
			: base(javaReference, transfer) {
		}

		public override void OnCreate() {
			base.OnCreate();
			// Set before the wrapped start steps, so code run inside them can reach this
			// application.
			NativeDroidUIFramework.currentApplication = this;
			AnalyticsUtils.wrapEntryPoint(() => {
				DroidPlatform.init(ixtaroProduct, this);
				DroidUIDevice.updateCache();
				initializeApp();
				startBackgroundServices();
			});
			// Reached only after all the setup steps above, so waiting activities never start on
			// an uninitialized app.
			onInitComplete.triggerDelegates();
		}

		protected abstract void initializeApp();

		protected abstract void startBackgroundServices();
	}
}
