/*
 * Holds app-wide constants and the Version enum whose member names make up settings storage keys.
 * toPrettyVersion turns a member name into dotted form, and both settings key lists walk every
 * Version member through Configuration's key builders. The class is abstract and holds only
 * constants and static members.
 */
using System;
using System.Linq;
using jalrofen.util.collections;
using static jalrofen.system.Conditions;

namespace jalrofen.app {
	internal abstract class Constants {
		/// <summary>
		/// Member names feed the storage keys, so renaming a member changes the keys derived from
		/// it; both settings key lists cover every member.
		/// </summary>
		internal enum Version {
			v2_x_x,
			v3_x_x,
			v3_3_0,
			v3_3_4,
			v4_0_0,
			v4_0_1,
			v4_0_2,
			v4_0_3,
			v4_0_4,
			v4_0_5,
			v4_1_0,
			v4_1_1,
			v4_2_0,
			v4_2_3,
			v4_2_4,
			v4_2_5,
			v4_2_6,
			v4_2_7,
			v5_0_0,
			v5_0_1,
			v5_1_0,
			v5_2_0,
			v5_2_1,
			v5_3_0,
			v5_3_1,
			v5_4_0,
			v5_5_0,
			v5_5_1,
			v5_5_2,
			v5_5_3,
			v5_5_4,
			v5_5_5,
			v5_5_6,
			v5_6_0,
			v5_6_1,
			v5_7_0,
			v5_7_1,
			v5_8_0,
			v5_8_1,
			v5_8_2,
		}

		public const double PanningThreshold = 5;
		/// <summary>
		/// Half of MinimumTouchSize: 44 / 2 = 22.
		/// </summary>
		public const double HalfMinimumTouchSize = 22;
		public const float MinimumTouchSize = 44;
		public const int IpadMiniWidth = 768;

		public const string IXTARO_PROVIDER_ID = "<PROVIDER_ID>";
		public const string IXTARO_AFFILIATE_ID = "<AFFILIATE_ID>";

		/// <summary>
		/// Turns a member name into dotted form, e.g. v5_8_0 becomes 5.8.0 and v2_x_x becomes
		/// 2.x.x; the name must start with v and contain an underscore.
		/// </summary>
		public static string toPrettyVersion(Version v) {
			var str = v.ToString();
			defensive.isTrue(str.StartsWith("v", StringComparison.InvariantCulture));
			defensive.isTrue(str.Contains("_"));
			return str.Replace("_", ".").Substring(1);
		}

		/// <summary>
		/// A mutable static field; Configuration.UserSettingsKey and both key lists below use its
		/// value at the time they are read.
		/// </summary>
		public static string UserSettingsBaseKey = "settings";
		
		/// <summary>
		/// Yields one key per Version member in value order, starting with "v2_x_x.settings";
		/// settingsStoreKeys does the same through namespacedKey, starting with
		/// "com.ixtaro:2.x.x:settings".
		/// </summary>
		public static string[] settingsLegacyStoreKeys
			=> typeof(Version).GetEnumValues().OfType<Version>().map(version => Configuration.legacyCompatibilityVersioned(version, Constants.UserSettingsBaseKey)).toArray();

		public static string[] settingsStoreKeys
			=> typeof(Version).GetEnumValues().OfType<Version>().map(version => Configuration.namespacedKey(version, Constants.UserSettingsBaseKey)).toArray();
	}
}
