using System;

namespace jalrofen.utils;

/// <summary> Raises an event held in a delegate that may be null. </summary>
internal static class EventExtensions {

    /// <summary>
    /// A null delegate, that is an event with no handlers, does nothing.
    /// </summary>
    public static void InvokeEvent(this Action? a) => EventUtils.InvokeEvent(a);

    public static void InvokeEvent<T>(this Action<T>? a, T arg) => EventUtils.InvokeEvent(a, arg);
}
