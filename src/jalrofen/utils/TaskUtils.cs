using System;
using System.Threading.Tasks;
using jalrofen.analytics;
using jalrofen.system;

namespace jalrofen.utils;

internal static class TaskUtils {

    /// <summary>
    /// Fire-and-forget on the thread pool; the caller does not wait.
    /// </summary>
    internal static void separateTask(Action action) {
        Task.Run(() =>
            {
                AnalyticsUtils.wrapInterfacePoint(action);
            }
        );
    }

    /// <summary>
    /// The action runs on a thread-pool continuation, and its exceptions are swallowed.
    /// </summary>
    internal static void separateTask(int delay, Action action) {
        Task.Delay(TimeSpan.FromMilliseconds(delay)).ContinueWith(_ => ExceptionFlow.system.silence(action, "unexpected error caught", "eu-st-62"));
    }

    internal static void separateAsyncTask(Func<Task> action, int delay = 0) { // Analysis: if we defer a task like this, it could cause it to run the task off the main thread. 
        Task.Delay(TimeSpan.FromMilliseconds(delay)).ContinueWith(_ => AnalyticsUtils.wrapSeparateThread(action));
    }
}
