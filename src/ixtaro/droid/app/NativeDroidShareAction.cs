// Stand-in: the system share sheet. The stand-in host has no other apps to share to; the share is only logged.
using System.Threading.Tasks;
using jalrofen.util.logging;

namespace ixtaro.droid.app;

static class NativeDroidShareAction
{
    public static Task platformRequestAsync(string title, string subtitle, string url)
    {
        Logger.info($"[share] {title} - {subtitle}: {url} (stand-in: no share sheet here)");
        // Completes at once, so awaiting callers go on immediately.
        return Task.CompletedTask;
    }
}
