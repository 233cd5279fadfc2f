using System;
using System.Collections.Generic;
using jalrofen.app;
using jalrofen.util.collections;
using jalrofen.util.logging;
using jalrofen.utils;

namespace jalrofen.system
{
    /// <summary>
    /// This class ensures that when the callbacks registered with it are eventually called, no two calls
    /// overlap.  It also provides the ability to throttle the rate at which calls are made to some
    /// user-configurable rate.
    /// 
    /// This class should be used when a system has multiple processes that emit events but which cannot
    /// be parallelized/handled at the same time because of limitations in system resources
    /// -- e.g. processes that use significant amounts of memory and so would cause an out-of-
    /// memory error or other unsafe situation if multiple instances were active at the same time.
    /// </summary>

    class QueuingCallbackThrottle
    {
        private readonly Lockable queueAccess;
        /// <summary>
        /// Each entry pairs a callback with its error handler. The queue is read and changed only
        /// under queueAccess.
        /// </summary>
        private readonly LinkedList<(Action, Action<Exception>)> actionQueue = 
            new LinkedList<(Action, Action<Exception>)>();

        public int size => actionQueue.Count;
        
        /// <summary>
        /// This default is always overwritten by the constructor.
        /// </summary>
        private int _maxQueueSize = 30;
        
        private int maxQueueSize
        {
            get => _maxQueueSize;
            set
            {
                Conditions.assert.isTrue(value > 0, "maxQueueSize must be greater than 0", code: "qct-mqs-34");
                _maxQueueSize = value;
            }    
        }
        
        /// <summary>
        /// The amount of time to wait before dispatching a method call when there was
        /// actively a callback in flight
        /// </summary>
        public int sleepPeriodBetweenRequests { get; set; }
        
        /// <summary>
        /// If true, the first "push" call will run callback synchronously on the same thread.  If
        /// extra push calls are made, they will still delay executing the sleepPeriodBetweenRequests
        /// if the first call is still active.
        /// </summary>
        public bool synchronousOnFirst { get; set; }
        
        /// <summary>
        /// Raised while triggerNextInQueue runs a callback. push starts a dispatch chain only when
        /// flagIsDownMutex reports true.
        /// </summary>
        private FlagDebouncer inFlight;

        public QueuingCallbackThrottle(string nickname, int maxQueueSize)
        {
            queueAccess = new Lockable(nickname);
            inFlight = new FlagDebouncer(nickname);
            this.maxQueueSize = maxQueueSize;
        }
        
        /// <summary>
        /// Holds at most one pending callback, and each new push replaces it while it waits.
        /// </summary>
        public static QueuingCallbackThrottle createQueueOne(string nickname) =>
            new QueuingCallbackThrottle(nickname, 1);

        public QueuingCallbackThrottle withSleepPeriod(int sleepPeriod)
        {
            sleepPeriodBetweenRequests = sleepPeriod;
            return this;
        }

        public void push(Action callback, bool forceImmediate = false, bool forceAsync = false)
        {
            // The default error handler only logs the exception.
            push(callback, e => Logger.error(e), forceImmediate, forceAsync);
        }

        private void push(Action callback, Action<Exception> error, bool forceImmediate = false, bool forceAsync = false)
        {
            Conditions.assert.notNull(callback, code: "qct-c-0");
            bool callNow = false;
            
            queueAccess.mutex(() =>
            {
                // Below capacity the callback is appended. Only the push that makes the queue
                // non-empty can start dispatch, and only if nothing is in flight; otherwise the
                // running chain picks the callback up.
                if (actionQueue.Count < maxQueueSize)
                {
                    actionQueue.AddLast((callback, error));
                    if (actionQueue.Count == 1)
                    {
                        callNow = inFlight.flagIsDownMutex();
                    }
                }
                else
                {
                    // At capacity the newest waiting callback is replaced, so older ones keep
                    // their place. With a maximum of 3 and a queue of A,B,C, pushing D leaves
                    // A,B,D.
                    actionQueue.RemoveLast();
                    actionQueue.AddLast((callback, error));
                }
            });

            // Dispatch starts outside queueAccess, so callbacks never run while holding the queue
            // lock.
            if (callNow)
            {
                if (forceImmediate)
                {
                    // forceImmediate runs the first callback on this thread, ignoring
                    // synchronousOnFirst and forceAsync.
                    triggerNextInQueue();
                }
                else if (synchronousOnFirst)
                {
                    if (forceAsync)
                    {
                        // forceAsync matters only together with synchronousOnFirst. It moves the
                        // first call to a separate task with no delay.
                        TaskUtils.separateTask(0, triggerNextInQueue);
                    }
                    else
                    {
                        triggerNextInQueue();    
                    }
                }
                else
                {
                    // By default even the first callback waits sleepPeriodBetweenRequests on a
                    // separate task.
                    TaskUtils.separateTask(sleepPeriodBetweenRequests, triggerNextInQueue);
                }
            }
        }

        private void triggerNextInQueue()
        {
            (Action, Action<Exception>)? next = default;
            // Raised before dequeuing, so a concurrent push sees work in flight and does not start
            // a second chain.
            inFlight.raiseFlagMutex();

            queueAccess.mutex(() =>
            {            
                // Reached only after an item was queued. RemoveFirst throws on an empty list.
                next = actionQueue.first();
                actionQueue.RemoveFirst();
            });
            
            if (next.HasValue)
            {
                var (_next, onError) = next.Value;
                
                // Callback errors go to the callback's own handler and are silenced, so the chain
                // keeps running.
                ExceptionFlow.system.silence(_next, "unexpected error caught", "qct-t-5", onError, false, null);
            }

            // Clearing the flag and checking the count under one lock ensures that a push which
            // saw the flag raised still has its item dispatched here.
            if (queueAccess.mutex(() =>
            {
                inFlight.clearFlagMutex();
                return actionQueue.Count > 0;
            }))
            {
                // Remaining items run one at a time, each after sleepPeriodBetweenRequests on a
                // separate task.
                TaskUtils.separateTask(sleepPeriodBetweenRequests, triggerNextInQueue);   
            }
        }
    }
}
