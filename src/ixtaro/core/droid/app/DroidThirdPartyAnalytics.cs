// Stand-in: the third-party crash and usage analytics SDK of the Android build. Nothing is sent anywhere.
using jalrofen.app;

namespace ixtaro.core.droid.app;

/// <summary>
/// Adds nothing of its own; all behaviour comes from ThirdPartyAnalytics.
/// </summary>
class DroidThirdPartyAnalytics : ThirdPartyAnalytics
{
}
