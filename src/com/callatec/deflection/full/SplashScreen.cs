/*
 * Launcher activity that uses the loading theme and stays out of the back stack. It handles
 * rotation and keyboard changes itself instead of being recreated, and links with the custom
 * scheme and host also open it. Its behaviour comes from the generic base, parameterised with the
 * design list activity.
 */
using Android.App;
using Android.Content.PM;
using jalrofen.shafter.droid.view;

namespace com.callatec.deflection.full {
	[Activity(
		Theme = "@style/Theme.Ixtaro.Loading",
		MainLauncher = true,
		NoHistory = true,
		ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize
	)]
	[IntentFilter(new[] { Android.Content.Intent.ActionView },
		Categories = new[] { Android.Content.Intent.CategoryDefault, Android.Content.Intent.CategoryBrowsable },
		DataScheme = "ixtaro-deflection",
		DataHost = "app.example"
	)]
	class SplashScreen : SplashActivity<ixsavo.view.home.DesignListActivity> {
	}
}
