/*
 * Holds app-wide settings: build-dependent logging switches, animation and physics tuning values,
 * font sizes and font handles, service endpoints, and the keys that persisted data is stored
 * under. Storage keys come from namespacedKey, which joins a fixed prefix, a Constants.Version
 * rendered by Constants.toPrettyVersion, and a short key. Callers reach the instance through the
 * static Current, which must be assigned before Presentation reads font families and sizes from
 * it.
 */
using System;
using jalrofen.config;
using jalrofen.core;
using jalrofen.drawing;
using jalrofen.util.config;
using jalrofen.vectors;

namespace jalrofen.app {
	internal class Configuration {
		private readonly bool enableTimerLogging = false;

		internal const Constants.Version CompatibilityVersion = Constants.Version.v5_8_0;
		public const string DefaultBucket = "api.service.example";
		public const int daysToWaitBeforeReviewRequest = 1;

		internal static Configuration Current { get; set; }

		/// <summary>
		/// True only in debug builds; in release builds falseInRelease forces it to false.
		/// </summary>
		internal static bool EnableLogging => falseInRelease(true);

		internal bool EnableLockLogging => falseInRelease(false);

		internal bool EnableAnimations { get; set; } = true;

		internal static bool IsReleaseConfiguration {
			get { return !BuildConfiguration.isDebug; }
		}

		/// <summary>
		/// Passes config through in debug builds and returns false in release builds, so a setting
		/// given as false is false in every build.
		/// </summary>
		private static bool falseInRelease(bool config) {
			return !IsReleaseConfiguration && config;
		}

		/// <summary>
		/// Produces the older key form: v5_8_0 with "settings" gives "v5_8_0.settings".
		/// </summary>
		public static string legacyCompatibilityVersioned(Constants.Version version, string key) {
			return version.ToString() + "." + key;
		}

		/// <summary>
		/// Example: v5_8_0 with "settings" gives "com.ixtaro:5.8.0:settings".
		/// </summary>
		public static string namespacedKey(Constants.Version version, string key) {
			return "com.ixtaro" + ":" + Constants.toPrettyVersion(version) + ":" + key;
		}

		/// <summary>
		/// Pins the version to v5_8_0 directly rather than reading CompatibilityVersion, so
		/// changing that constant leaves every key built here unchanged.
		/// </summary>
		public static string namespacedKey(string key) {
			return namespacedKey(Constants.Version.v5_8_0, key);
		}

		internal static string UserSettingsKey => namespacedKey(Constants.UserSettingsBaseKey);

		/// <summary>
		/// Each persistence key is rebuilt on every read; lPersistenceKey, for example, gives
		/// "com.ixtaro:5.8.0:l".
		/// </summary>
		internal string lPersistenceKey => namespacedKey("l");

		internal string pnPersistenceKey => namespacedKey("np");

		internal string nPersistenceKey => namespacedKey("n");

		internal string glPresistenceKey => namespacedKey("gl");

		/// <summary>
		/// Read on every access, so a DEFLECTION_SERVER value set at run time takes effect; when
		/// the variable is set, "/api" is appended to its value.
		/// </summary>
		public static string persistenceServiceEndpoint => Environment.GetEnvironmentVariable("DEFLECTION_SERVER") is { } server ? server + "/api" : "https://" + "api.service.example";

		/// <summary>
		/// Base duration that FastTransitionLength, SlowTransitionLength, XSlowTransitionLength and
		/// UIViewTransition are derived from, so changing this field changes all four.
		/// </summary>
		internal int TransitionLength = 175;
		
		internal double FallingTransitionLength = 2000;

		internal int MillisecondsPerFrame => 20;

		internal float SmallFontSize => 12;

		internal float MediumFontSize => 14;

		internal float LargeFontSize => 16;

		internal float XLargeFontSize => 18;

		internal float XXLargeFontSize => 22;

		internal string FontFamily { get; set; }

		internal string FontFamilyBold { get; set; }

		/// <summary>
		/// Integer division, so the default 175 gives 87.
		/// </summary>
		internal int FastTransitionLength => TransitionLength / 2;

		internal int SlowTransitionLength => 2 * TransitionLength;

		internal int XSlowTransitionLength => 3 * TransitionLength;

		/// <summary>
		/// TransitionLength divided by 1000, so 175 gives 0.175.
		/// </summary>
		internal double UIViewTransition => TransitionLength / 1000.0;

		internal Vector Gravity => new Vector(new double[] {0.0, 0.005});

		internal double dTMultiplier = 1;

		internal double MaxIntegratedVelocity => 5.0;

		internal double WallCollisionDamping = 0.5;

		/// <summary>
		/// Unlike persistenceServiceEndpoint, this static field reads DEFLECTION_SERVER only once,
		/// when the class is initialized, so later changes to the variable are not seen.
		/// </summary>
		internal static string AnalyticsEndpoint = Environment.GetEnvironmentVariable("DEFLECTION_SERVER") is { } server ? server + "/analytics" : "https://analytics.example";

		/// <summary>
		/// Both font handles are built anew on every read.
		/// </summary>
		public static font_handle fontAwesomeFont => new font_handle {
			iosName = "FontAwesome6Pro-Light",
			windowsName = "Font Awesome 6 Pro",
			fileName = "fa-light-300.ttf",
		};

		public static font_handle fontAwesomeBrandsFont => new font_handle {
			iosName = "FontAwesome6Brands-Regular",
			windowsName = "Font Awesome 6 Brands",
			fileName = "fa-brands-400.ttf",
		};
	}
}
