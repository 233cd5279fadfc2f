/*
 * Calls every subscribed callback once per frame from a System.Threading.Timer. start must be
 * called first, because it creates the timer that ticks and that Dispose releases. Subscribers are
 * keyed so each can remove itself.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using jalrofen.analytics;
using jalrofen.system;

namespace jalrofen.utils;

internal class SubscribableTimer : ISubscribableTimer, IDisposable {

    public int MillisecondsPerFrame { get; protected set; }

    readonly ConcurrentDictionary<object, Action> callbacks = new ConcurrentDictionary<object, Action>();
    private readonly FlagDebouncer tickDebouncer = new FlagDebouncer("timer-tick-debouncer");
    private Timer timer;

    public void start(int millisecondsPerFrame) {
        this.MillisecondsPerFrame = millisecondsPerFrame;
        // A due time of 0 makes the first tick fire at once, and it repeats every
        // MillisecondsPerFrame.
        timer = new Timer((state) => {
            tick();
        }, null, 0, MillisecondsPerFrame);
    }

    private void tick() {

        bool atLeastOneCallback = callbacks.Values.Count > 0;
        if(!atLeastOneCallback) {
            return;
        }

        // Timer callbacks can overlap on the thread pool, so a tick that arrives while another is
        // running is dropped instead of queued.
        bool raisedFlag = tickDebouncer.raiseFlagMutex();
        if (!raisedFlag) {
            return;
        }

        // Each callback is silenced on its own, so one failure does not skip the rest, and the
        // flag is always cleared after the loop.
        ExceptionFlow.system.silence(() => {
            foreach (var invoke in callbacks.Values) {
                ExceptionFlow.system.silence(invoke, "unexpected error caught", "st-t-843");
            }
        }, "unexpected error caught", "st-t-345");

        tickDebouncer.clearFlagMutex();
    }

    /// <summary>
    /// TryAdd keeps the existing callback when the key is already subscribed.
    /// </summary>
    public void subscribe(object key, Action a) {
        callbacks.TryAdd(key, a);
    }

    public void unsubscribe(object key) {
        callbacks.TryRemove(key, out var _);
    }

    void IDisposable.Dispose()
    {
        timer.Dispose();
    }
}
