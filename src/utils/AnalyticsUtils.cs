using System;
using System.Threading.Tasks;
using jalrofen.system;

namespace jalrofen.analytics;

/// <summary>
/// Entry points into the app's code from the platform (UI events, background threads): exceptions that reach them
/// are reported and silenced, so that they do not end the app.
/// </summary>
internal static class AnalyticsUtils {

    public static void wrapInterfacePoint(Action action) {
        ExceptionFlow.system.silence(action, "unexpected error caught at an interface point", "au-wip");
    }

    public static async Task wrapSeparateThread(Func<Task> action) {
        await ExceptionFlow.system.silenceAsync(action, "au-wst");
    }
}
