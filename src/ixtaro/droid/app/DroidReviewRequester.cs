// Stand-in: the app-store review dialog. The stand-in host has no store; the request is only logged.
using jalrofen.util.logging;

namespace ixtaro.droid.app;

static class DroidReviewRequester
{
    /// <summary>
    /// Returns at once; nothing is shown and no result comes back.
    /// </summary>
    public static void requestReview()
    {
        Logger.info("[review] in-app review requested (stand-in: no app store here)");
    }
}
