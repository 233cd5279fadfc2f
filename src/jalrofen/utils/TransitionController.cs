/*
 * Drives one timed transition from the shared animation timer. begin records the start and end
 * times and subscribes to the timer. Each tick computes the clamped fraction and the frame delta,
 * then calls Tick and the callback. Once the end time is reached, stop unsubscribes and completed
 * runs. stop also raises the killed flag, so a stopped controller cannot begin again.
 */
using System;
using jalrofen.analytics;
using jalrofen.system;

namespace jalrofen.utils;

internal class TransitionController : ITransitionController {

    public double Fraction { get; private set; }
    public System.EventHandler? TransitionStarted { get; set; }

    /// <summary>
    /// Fixed at construction; used for dT and MillisecondsFromReference.
    /// </summary>
    readonly DateTime reference;
    DateTime start;
    DateTime end;
    Action<ITransitionController>? callback;
    double dt;
    
    readonly FlagDebouncer tickDebouncer = new("transition-timer-debouncer");
    readonly FlagDebouncer isRunningState = new("transition-running-state");
    readonly FlagDebouncer isKilledState = new("transition-killed-state");

    /// <summary>
    /// -1 means no tick has happened since begin, so the first tick gives a dT of 0.
    /// </summary>
    double lastAbsoluteElapsed = -1;

    public ISubscribableTimer? animationTimer;
    public Action<float>? Tick;
    public double dT => dt;

    public Action? completed;

    public double MillisecondsFromReference => (DateTime.Now - this.reference).TotalMilliseconds;

    public TransitionController() {
        this.reference = DateTime.Now;
    }

    void handleTick() {
        // Overlapping ticks are dropped, and the flag is cleared even if _tick throws.
        if(tickDebouncer.raiseFlagMutex()) {
            try {
                _tick();
            }
            finally {
                tickDebouncer.clearFlagMutex();
            }
        }
    }

    void _tick() {
        Action<float>? _tick;
        Action<ITransitionController>? _callback;
        double _elapsed;

        bool _shouldCallStop = false;

        if(isRunningState.flagIsUpMutex(() => {

            var now = DateTime.Now;
            _shouldCallStop = now >= this.end;

            _tick = this.Tick;
            _callback = this.callback;

            // The fraction is the elapsed share of the duration. For example, with a 400 ms
            // transition, a tick at 100 ms gives 0.25, and any tick at or past the end clamps to
            // 1.
            _elapsed = (now - this.start).TotalMilliseconds / (this.end - this.start).TotalMilliseconds;

            double current = _elapsed;
            double lowerBound = 0;
            double upperBound = 1;

            _elapsed = MathUtils.clamp(current, in lowerBound, in upperBound);
            this.Fraction = _elapsed;

            double now2 = (now - this.reference).TotalMilliseconds;
            if(lastAbsoluteElapsed == -1) {
                lastAbsoluteElapsed = now2;
            }
            dt = now2 - lastAbsoluteElapsed;
            lastAbsoluteElapsed = now2;

            EventUtils.InvokeEvent(_tick, (float) _elapsed);
            EventUtils.InvokeEvent(_callback, this);
        })) {

            // stop and completed run outside the running-state mutex, after the last tick has
            // reported a fraction of 1.
            if(_shouldCallStop) {
                this.stop();
                EventUtils.InvokeEvent(completed);
            }
        }
    }

    public void begin(Action before, Action<ITransitionController> callback, double milliseconds) {

        // Does nothing once the controller has been killed; a second begin while it is running
        // triggers an assertion.
        isKilledState.flagIsDownMutex(() => {
            if (isRunningState.raiseFlagMutex()) {
                this.callback = callback;

                EventUtils.InvokeEvent(before);
                start = DateTime.Now;
                end = start.AddMilliseconds(milliseconds);

                lastAbsoluteElapsed = -1;

                // animationTimer must be set before begin is called.
                animationTimer!.subscribe(this, handleTick);

                TransitionStarted?.Invoke(this, null);
            }
            else {
                Conditions.assert.thisNeverHappens("The transition controller is already running.");
            }
        });
    }

    /// <summary>
    /// The killed flag is raised first, so later begin calls are ignored. Unsubscribing happens
    /// only if the controller was running, and completed is not called here.
    /// </summary>
    public void stop() {

        isKilledState.raiseFlagMutex();

        if (isRunningState.clearFlagMutex()) {
            animationTimer!.unsubscribe(this);
            this.callback = null;
            this.Tick = null;
        }
    }
}
