namespace jalrofen.app;

/// The platform's third-party analytics (crash and usage reporting) that the app starts with.
abstract class ThirdPartyAnalytics
{
}
