/*
 * Runs actions as a linked chain in which each Promise links to its previous and next step.
 * execute climbs to the root and runs forward, and two flags keep each step to a single run and
 * stop links from changing once they are used. GatedPromise waits for several chains before it
 * runs. The extension steps turn off sequential hand-off and pass _runNext to a UI callback, so
 * the next step waits for an animation or a layout to finish.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using jalrofen.analytics;
using jalrofen.system;
using jalrofen.util.logging;

using jalrofen.app;
using jalrofen.view;

namespace jalrofen.utils;

internal class Promise {
    /// <summary>
    /// The started flag blocks changes to previous once the step runs; the completed flag blocks
    /// changes to next once the action has finished.
    /// </summary>
    private readonly FlagDebouncer startedExecution = new("started-execution-flag");
    private readonly FlagDebouncer completedExecution = new("completed-execution-flag");

    protected Promise? previous;
    private Action<Promise?>? action;
    private Promise? next;

    /// <summary>
    /// Set when _runNext has handed off to a real successor; then uses it to tell an ended,
    /// terminal step from one whose successor was already taken.
    /// </summary>
    private bool referenceToNextWasCleared = false;
    /// <summary>
    /// When false, runThisAndNext does not start next, and the action must call _runNext itself.
    /// </summary>
    public bool isSequential = true;

    public Promise TopMostAncestor => this.previous is not null ? this.previous.TopMostAncestor : this;

    public void executeAsync() {
        TaskUtils.separateTask(() => {
            execute();
        });
    }

    /// <summary>
    /// Calling execute on any step runs the whole chain from its root, which starts with a null
    /// prev.
    /// </summary>
    public virtual Promise execute() {
        var previous = this.previous;
        if (previous is not null) {
            previous.execute();
        }
        else {
            runThisAndNext(null);
        }
        return this;
    }

    /// <summary>
    /// The action is cleared before the flag check, and a step whose flag was already raised
    /// returns without running anything.
    /// </summary>
    protected virtual void runThisAndNext(Promise? prev) {

        bool shouldRunSelfAndNext = startedExecution.raiseFlagMutex(null);

        var _action = action;
        action = null;

        if (!shouldRunSelfAndNext) {
            return;
        }

        // Exceptions from the action are silenced, so later steps still run.
        ExceptionFlow.system.silence(() => {
            EventUtils.InvokeEvent(_action, this);
        }, "unexpected error caught", "prom-rtan");

        completedExecution.raiseFlagMutex(null);

        if (this.isSequential) {
            _runNext();
        }
    }

    /// <summary>
    /// next is cleared before it runs, so a second call does nothing.
    /// </summary>
    public void _runNext() {
        var _next = this.next;
        this.next = null;
        this.referenceToNextWasCleared = _next is not null;
        _next?.runThisAndNext(this);
    }

    /// <summary>
    /// Attaches chainToAdd's root after this step and returns the last step of the joined chain, so
    /// calls can be stacked. Before completion, any existing next is detached and replaced; for
    /// example, a.then(b) sets b.previous to a and a.next to b. After completion, the added chain
    /// runs on its own asynchronously when this step is terminal, and NotSupportedException is
    /// thrown when it is not.
    /// </summary>
    public Promise then(Promise chainToAdd) {
        var _chainToAdd = chainToAdd.TopMostAncestor;

        Promise ret = _chainToAdd;

        if (mutexToUpdateNext(() => {
            
            if (this.next is not null) {

                bool nextWasReset = this.next.mutexToUpdatePrevious(() => {
                    this.next.previous = null;
                    this.next = null;
                });

                if (!nextWasReset) {
                    Conditions.defensive.thisNeverHappens(
                        "Invalid State: 'next' should not have 'started execution' state if this Promise does not have 'completed execution' state."
                    );
                }
            }

            bool chainToAddWasUpdated = _chainToAdd.mutexToUpdatePrevious(() => {
                Conditions.defensive.isNull(this.next, "'next' should be null because it was released above.");

                _chainToAdd.previous = this;
                this.next = _chainToAdd;

                mutexOnDescendantChain(_childmost => {
                    ret = _childmost;
                });
            });

            if (!chainToAddWasUpdated) {
                Conditions.assert.thisNeverHappens(
                    "Invalid State: The new Promise chain should not have 'started execution' state when it is passed in to .then().", "prm-thn-1"
                );
            }
        })) {
            
        }
        else {
            // The added chain must not already have a previous step; ret still becomes its last
            // step.
            _chainToAdd.mutexToUpdatePrevious(() => {
                Conditions.assert.isNull(_chainToAdd.previous, "Next action is already part of a Promise chain.", 0, "prm-thn-2");
                _chainToAdd.mutexOnDescendantChain(_childmost => {
                    ret = _childmost;
                });
            });

            Conditions.defensive.isTrue(completedExecution.flagIsUpMutex(), "Expected that 'next' was not updated because execution had already completed in this Promise chain.", 0, "prm-thn-3");

            // NOTE: this resolves the idempotency issue, but this issue arises when `.then()` is called after `execute()` is already called & completed.
            if (this.next is null && !this.referenceToNextWasCleared) {
                _chainToAdd.executeAsync();
            }
            else {
                throw new NotSupportedException("Idempotent thread-safe .then() is only supported on terminating Promise instances.");
            }
        }

        return ret;
    }

    public Promise then(Action nextAction) {
        return then(of(nextAction));
    }

    public Promise then(Action<Promise> nextAction) {
        return then(of(nextAction));
    }

    private bool mutexToUpdateNext(Action callback) {
        return completedExecution.flagIsDownMutex(callback);
    }

    private bool mutexToUpdatePrevious(Action callback) {
        return startedExecution.flagIsDownMutex(callback);
    }

    /// <summary>
    /// Follows next until it reaches the end and calls the action on that last step.
    /// </summary>
    private void mutexOnDescendantChain(Action<Promise> actionOnLastLevel) {
        if (next is not null) {
            next.mutexOnDescendantChain(actionOnLastLevel);
        }
        else {
            actionOnLastLevel(this);
        }
    }

    public static Promise of(Action a) {
        return new Promise {
            action = (sender) => EventUtils.InvokeEvent(a),
        };
    }

    public static Promise of(Action<Promise> a) {
        return new Promise {
            action = a,
        };
    }

    /// <summary>
    /// Builds a gate that runs once all the given chains have run.
    /// </summary>
    public static Promise of(params Promise[] dependencies) {
        return GatedPromise.create(dependencies);
    }

    /// <summary>
    /// Each access makes a new no-op Promise.
    /// </summary>
    public static Promise Nothing {
        get => Promise.of(() => {});
    }
}

internal class GatedPromise : Promise {
    readonly HashSet<Promise> pending = new HashSet<Promise>();

    public static GatedPromise create(Promise[] dependencies) {
        var gate = new GatedPromise();
        gate.setAncestors(dependencies);
        return gate;
    }

    /// <summary>
    /// then sets previous to the dependency; it is cleared here so that execute does not climb into
    /// a single dependency's chain. pending then records the dependency.
    /// </summary>
    void setAncestors(Promise[] dependencies) {
        foreach (var d in dependencies) {
            d.then(this);
            previous = null;
            pending.Add(d);
        }
    }

    /// <summary>
    /// Runs each dependency chain from a snapshot of pending, because runThisAndNext removes
    /// entries while it iterates. With no dependencies the gate runs at once.
    /// </summary>
    public override Promise execute() {
        Promise[] copy = pending.ToArray();
        if (copy.Length > 0) {
            foreach (var res in copy) {
                res.execute();
            }
        }
        else {
            runThisAndNext(null);
        }
        return this;
    }

    /// <summary>
    /// Each dependency that finishes removes itself from pending under the lock, and the base runs
    /// only when none are left.
    /// </summary>
    protected override void runThisAndNext(Promise? prev) {
        bool ready;
        lock (pending) {
            if (prev is not null) {
                pending.Remove(prev);
            }
            ready = pending.Count == 0;
        }
        if (ready) {
            base.runThisAndNext(this);
        }
    }
}

internal static class PromiseExtensions {
    /// <summary>
    /// The step marks itself non-sequential and passes _runNext as the animation's completion, so
    /// the next step waits for the animation. Duration defaults to UIViewTransition.
    /// </summary>
    public static Promise animateUIView(this Promise self, Action a, IPortableView? animationView = null, double? seconds = null) {
        return self.then(e => {
            e.isSequential = false;
            UIFramework.Current.animation(a, seconds ?? Configuration.Current.UIViewTransition, e._runNext, animationView);
        });
    }

    public static Promise tick(this Promise self, Action<ITransitionController> tick, object? animatedObject = null) {
        return self.then(e => {
            e.isSequential = false;
            AnimateTicked.normal(animatedObject, null, tick, e._runNext);
        });
    }

    /// <summary>
    /// This step stays sequential, so the next step starts as soon as next is posted to the main
    /// thread, not after it has run.
    /// </summary>
    public static Promise thenUI(this Promise self, Action next) {
        return self.then(e => {
            UIFramework.Current.runOnMainThread(next);
        });
    }

    /// <summary>
    /// The next step waits for the layout listener.
    /// </summary>
    public static Promise layoutView(this Promise self, IPortableView view) {
        return self.then(e => {
            e.isSequential = false;
            view.requestLayoutWithListener(e._runNext);
        });
    }
}
