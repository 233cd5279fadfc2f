/*
 * Shows a splash screen that draws one image centred in the view. It then waits for application
 * initialisation to finish before pushing the main controller given as the type parameter. The
 * back button is ignored while the splash screen is showing.
 */
using Android.OS;
using Android.Views;
using jalrofen.app;
using jalrofen.drawing;
using jalrofen.view;
using ixtaro.droid.view;
using ixsavo.view.app;
using static jalrofen.analytics.AnalyticsUtils;
using static jalrofen.core.droid.app.DroidUIDevice;
using static jalrofen.view.UIFramework;

namespace jalrofen.shafter.droid.view {
	abstract class SplashActivity<MAIN_ACTIVITY> : NativeDroidController
		where MAIN_ACTIVITY : IPortableController
	{
		protected string splashImageFile { get; set; } = "splash.png";

		protected override void OnCreate(Bundle savedInstanceState) {
			wrapEntryPoint(() => {
				base.OnCreate(savedInstanceState);
				// Errors while building the splash view are caught and reported, so start-up still
				// goes on to register the delayed push.
				jalrofen.system.ExceptionFlow.ui.silence(setupSplashView, "unexpected error caught", "sa-oc-23", null);
				registerDelayedExecution();
				SetTheme(_isDarkMode ? Resource.Style.ThemeDark : Resource.Style.ThemeLight);
			});
		}

		public void setupSplashView() {
			var splashScreenView = new APortableView();

			if (splashImageFile != null) {
				var bmp = IGInstance.current.LoadFromFile(splashImageFile);
				splashScreenView.Paint = (g => {
					var bmpDims = new rectangle(0, 0, bmp.logicalWidth, bmp.logicalHeight);
					var viewRect = new rectangle(0, 0, g.LogicalWidth.Value, g.LogicalHeight.Value);
					// The image is sized at half of viewRect.fitScale(bmpDims) times its own
					// dimensions. The next line centres it by offsetting half that size from the
					// view centre.
					var vscale = 0.5 * viewRect.fitScale(bmpDims) * bmpDims.Dimensions;
					var drawingRect = rectangle.atLocationWithSize(viewRect.Center - 0.5 * vscale, vscale);
					g.DrawImage(bmp, drawingRect);
				});
			}

			PortableViewHelper.wireUpInitializeAndCreate(
				splashScreenView, 
				new NativeDroidViewFactoryArguments {
					context = this,
					attributeSet = null
				}, null
			);

			SetContentView((View)splashScreenView.nativeView);
		}

		/// <summary>
		/// The back press is ignored so the user cannot leave before the main controller is pushed.
		/// </summary>
		public override void OnBackPressed() {
			//No op
		}

		public void registerDelayedExecution() {
			// pushInitialActivity is queued to run once onInitComplete signals that initialisation
			// is done.
			IxtaroApplication.onInitComplete.requestDelayedExecution(pushInitialActivity);
		}

		public void pushInitialActivity() {
			wrapInterfacePoint(() => { UIFramework.Current.pushp<MAIN_ACTIVITY>(App.Current.mobileApp.userContext, null, ShafterPresentation.Current.activityProps); });
		}
	}
}
