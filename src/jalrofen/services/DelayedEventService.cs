/*
 * Queues actions while a FlagDebouncer reports its flag down and otherwise runs them at once.
 * triggerDelegates runs under raiseFlagMutex, invokes the queued actions in insertion order and
 * then empties the list.
 */
using System;
using System.Collections.Generic;
using jalrofen.system;
using jalrofen.utils;

namespace jalrofen.services
{
    internal class DelayedEventService
    {
        private readonly List<Action> delayedDelegates = new List<Action>();
        private readonly FlagDebouncer debouncer = new FlagDebouncer("delayed-event-svc-lock");

        public void requestDelayedExecution(Action a)
        {
            // When flagIsDownMutex returns true, the action is left to the callback that adds it
            // to the list and is not run here.
            if (debouncer.flagIsDownMutex(() =>
                {
                    delayedDelegates.Add(a);
                }))
            {
                return;
            }
            else
            {
                a();
            }
        }

        public void triggerDelegates()
        {
            debouncer.raiseFlagMutex(() =>
            {
                foreach (var e in delayedDelegates)
                {
                    EventUtils.InvokeEvent(e);
                }

                delayedDelegates.Clear();
            });
        }

        public bool isFlagRaised() => debouncer.flagIsUpMutex();
    }
}
