/*
 * Sets the app's global configuration and presentation singletons when the app is constructed,
 * then fills in the App lifecycle steps: it creates the services, configures them, and starts
 * background work. A single persistence service object is created in createBeans and shared by the
 * metrics service and the global persistence slot. startBackgroundThreads later reads that slot
 * back, so it depends on createBeans having run first.
 */
using jalrofen.app;
using jalrofen.apps;
using jalrofen.apps.persistence;
using jalrofen.services;
using ixsavo.view.app;
using ixsavo.view.min.app;

namespace jalrofen.shafter.app {
	class DeflectionMobileApp : App {
		public DeflectionMobileApp(SHConfigurations configs) {
			// These static slots are assigned before the presentation and MobileApp are built, so
			// anything those constructors read already sees these configurations.
			Configuration.Current = configs.legacyConfiguration;
			UnitSettingsConfiguration.current = configs.unitSettingsConfiguration;
			global::beamer.model.app.CrossSectionLibraryConfiguration.current = configs.crossSectionLibraryConfiguration;
			
			var pres = new ShafterPresentation {
				device = Platform.Current.Device
			};
			// The same presentation object is published under both slots, so code that reads
			// either type sees the same device and properties.
			ShafterPresentation.Current = pres;
			Presentation.Current = pres;

			mobileApp = new MobileApp();
		}

		public override App createBeans() {
			base.createBeans();
			var persistenceService = new AppPersistenceService();

			JalrofenServices = new JalrofenServices().createBeans();
			AppServices.Current = new AppServices { metricsService = new AppUsageMetricsService { persistenceService = persistenceService } };

			PersistenceServiceInstance.current = persistenceService;
			return this;
		}

		public override App configureBeans() {
			DeflectionApp.configure();
			return base.configureBeans();
		}

		public override App startBackgroundThreads() {
			base.startBackgroundThreads();

			global::ixsavo.view.client.CrossSectionApi.initMaterialDb(App.Current.isPlus);

			// Initialising the material database runs on the calling thread, but the cross-section
			// and material loads run as a separate task so start-up does not wait for them.
			jalrofen.utils.TaskUtils.separateTask(() => {
				global::ixsavo.view.client.CrossSectionApi.loadSync();
				global::ixsavo.view.client.MaterialApi.loadSync();
			});

			JalrofenServices.AnimationTimer.start(Configuration.Current.MillisecondsPerFrame);
			Migrations.safeMigrateLegacyDeletedObjects((PersistenceServiceInstance.current as AppPersistenceService), App.Current.mobileApp.userContext, "beam-analysis");
			return this;
		}
	}
}
