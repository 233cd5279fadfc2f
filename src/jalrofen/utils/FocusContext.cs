/*
 * Keeps a focus flag that is read and changed only inside its lock, so calls from several threads
 * see one state. enter and exit set the flag; leaving clears it and runs its action only if focus
 * was held, so after each enter the action runs at most once.
 */
using System;
using jalrofen.analytics;
using jalrofen.system;
using jalrofen.util;

namespace jalrofen.utils;

internal class FocusContext {
    private bool inFocus;

    private readonly Lockable lockable;

    public FocusContext(string nickname) {
        this.lockable = new Lockable(nickname);
    }

    public bool isInFocus() {
        return this.lockable.mutex(() => {
            return inFocus;
        });
    }

    public void enter() {
        this.lockable.mutex(() => {
            if (this.inFocus is false) {
                this.inFocus = true;
            }
        });
    }

    public void exit() {
        this.lockable.mutex(() => {
            if (this.inFocus) {
                this.inFocus = false;
            }
        });
    }

    public void leaving(Action actionIfInFocus) {
        this.lockable.mutex(() => {
            if (this.inFocus) {
                this.inFocus = false;
                EventUtils.InvokeEvent(actionIfInFocus);
            }
        });
    }

    /// <summary>
    /// The action runs while the lock is held, so it must not call back into this context from
    /// another thread.
    /// </summary>
    public void within(Action actionIfInFocus) {
        this.lockable.mutex(() => {
            if (this.inFocus) {
                EventUtils.InvokeEvent(actionIfInFocus);
            }
        });   
    }
}
