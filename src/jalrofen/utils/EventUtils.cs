using System;

namespace jalrofen.utils;

internal static class EventUtils {

    public static void InvokeEvent(Action? a) => a?.Invoke();

    public static void InvokeEvent<T>(Action<T>? a, T arg) => a?.Invoke(arg);

    /// <summary> Runs a function inside a runner of plain actions (a lock, a queue...) and hands back its result. </summary>
    public static T magic<T>(Action<Action> runner, Func<T> f) {
        // Stays default unless runner runs the action before returning; a deferred run yields
        // default.
        T result = default!;
        runner(() => result = f());
        return result;
    }

    public static void InvokeEvent<T1, T2>(Action<T1, T2>? a, T1 arg1, T2 arg2) => a?.Invoke(arg1, arg2);
}
