/*
 * Runs at most one tracked transition per animated object. Each request swaps in a new
 * TransitionController under a lock, stops the one it replaced and starts the new one on a
 * background task. When animations are turned off in the configuration, only the completion action
 * runs.
 */
using System;
using System.Collections.Generic;
using jalrofen.analytics;
using jalrofen.app;
using jalrofen.system;
using jalrofen.util;

namespace jalrofen.utils;

internal class AnimationService : IAnimationService {

    /// <summary>
    /// Keyed by animated object; it is only read or changed inside dictionaryUpdateLockable.
    /// </summary>
    private readonly Dictionary<object, ITransitionController> controllers = new();
    private readonly Lockable dictionaryUpdateLockable = new("animation-service-dictionary");

    public ISubscribableTimer animationTimer => App.Current.JalrofenServices.AnimationTimer;

    public void ensureAnimation(object animatedObject, double time, Action before, Action<ITransitionController> tick, Action after) {

        // With animations off, before and tick are skipped and after runs at once on the caller's
        // thread.
        if (!Configuration.Current.EnableAnimations) {
            after();
            return;
        }

        TaskUtils.separateTask(() => {

            ITransitionController? existingController = null;
            TransitionController? newController = null;

            // The swap happens under the lock so that two calls for the same object cannot both
            // keep a controller. Stopping and starting happen after the lock is released.
            LockUtils.mutex(dictionaryUpdateLockable, () => {

                if (controllers.ContainsKey(animatedObject)) {
                    existingController = controllers[animatedObject];
                    controllers.Remove(animatedObject);
                }

                newController = new TransitionController {
                    animationTimer = animationTimer,
                    completed = after,
                };

                controllers[animatedObject] = newController;

            });

            Conditions.defensive.notNull(newController);

            // The old controller is stopped before the new one begins. stop does not call the old
            // controller's completed action.
            existingController?.stop();
            newController.begin(before, tick, time);

            return;
        });
    }
}
