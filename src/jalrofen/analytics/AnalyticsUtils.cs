using System;
using System.Threading.Tasks;
using jalrofen.system;

namespace jalrofen.analytics;

/// <summary>
/// Entry points into the app's code from the platform (UI events, background threads): exceptions that reach them
/// are reported and silenced, so that they do not end the app.
/// </summary>
internal static class AnalyticsUtils {

    /// <summary>
    /// Exceptions from action never reach the caller; they are reported under the code au-wip.
    /// </summary>
    public static void wrapInterfacePoint(Action action) {
        ExceptionFlow.system.silence(action, "unexpected error caught at an interface point", "au-wip");
    }

    public static async Task wrapSeparateThread(Func<Task> action) {
        await ExceptionFlow.system.silenceAsync(action, "au-wst");
    }

    /// <summary> An entry point from the platform (an activity or the application starting). </summary>
    public static void wrapEntryPoint(Action action) {
        ExceptionFlow.system.silence(action, "unexpected error caught at an entry point", "au-wep");
    }

    /// <summary> Reports unhandled exceptions and sends the app-loaded event. </summary>
    public static void wireUpAndTriggerAnalytics() {
        // The reporting call is itself wrapped in silence, so a failing report cannot throw from
        // this handler. ExceptionObject need not be an Exception; then mssg and exce are null.
        AppDomain.CurrentDomain.UnhandledException += (_, args) =>
            ExceptionFlow.system.silence(() => new jalrofen.services.ExceptionReporter().report("unhandled-exception", new excrep {
                mssg = (args.ExceptionObject as Exception)?.Message,
                code = "au-wuta",
                exce = excp.createFrom(args.ExceptionObject as Exception),
            }));
        // Sent after the handler is attached, so an unhandled exception raised while sending it is
        // reported too.
        jalrofen.services.AnalyticsService.Current.appLoaded();
    }
}
