using jalrofen.core.app;
using jalrofen.system;

namespace jalrofen.app;

/// Class that facilitates identifying the app and performing
/// OS intents on it (like start an app or invoke a native methmod).
class AppInfo
{
    public string scheme { get; set; }
    public string appLinkHostname { get; set; }
}

class IxtaroProduct : AppInfo
{
    public static IxtaroProduct current { get; set; }

    /// The tiers in the order of what they unlock, as numbers to compare with an app_tier.
    public enum tiers { y1 = app_tier.lite, y2 = app_tier.full, y3 = app_tier.plus }

    public string jalrofenAppCode { get; set; }
    public string compatJalrofenAppCode { get; set; }
    public app_tier tier { get; set; }
    public string package { get; set; }
    public string appstoreId { get; set; }
    public string vendor_id { get; set; }
    public string appstoreUrlFragment { get; set; }
    public DevicePlatform platform { get; set; }


    /// <summary>
    /// Identity is jalrofenAppCode alone, whatever the platform or tier. Each IxtaroProducts
    /// property returns a new instance, so compare with Equals, not by reference.
    /// </summary>
    public override bool
    Equals(object obj)
    {
        if (obj is not IxtaroProduct o)
            return false;
        return jalrofenAppCode == o.jalrofenAppCode;
    }

    public override int
    GetHashCode()
    {
        // Throws NullReferenceException when jalrofenAppCode is null.
        return jalrofenAppCode.GetHashCode();
    }
}
