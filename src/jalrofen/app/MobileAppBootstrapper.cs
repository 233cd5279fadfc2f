/*
 * Runs the startup sequence of an App: the setup chain, then settings load and install detection,
 * then the usage metrics update.
 */
using jalrofen.services;

namespace jalrofen.app;

static class MobileAppBootstrapper
{
	public static void
		bootstrap(App app)
	{
		// setAsGlobalInstance comes before configureBeans, so that step and everything after it
		// can reach App.Current.
		app.initConfigs().createBeans().wireUp().setAsGlobalInstance().configureBeans();

		// detectFreshInstall runs before storeSettings writes the settings key it checks for.
		App.Current.mobileApp.loadSettings()
			.detectFreshInstall()
			.storeSettings();
		
		// Metrics are loaded for the user context before being updated; the record callback
		// increments appLoadedTimes and returns the changed metrics.
		AppUsageMetricsService.Current.load(App.Current.mobileApp.userContext);
		AppUsageMetricsService.Current.record(App.Current.mobileApp.userContext,
			a =>
			{
				a.appLoadedTimes++;
				return a;
			});
	}
}
