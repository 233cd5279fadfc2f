/*
 * Animates loads that have been set falling. beginLoadFallingAnimation starts each load's physics
 * fall, adds the load to a shared set and then asks the animation service to start or continue a
 * transition tied to the lockable. On each tick, heartbeat steps every load in the set, drops
 * loads that have left the visible region, and reports whether any load was stepped; only then is
 * the beam's front view flagged dirty and invalidated. When the transition ends the set is
 * cleared. All reads and writes of the set go through the lockable's mutex.
 */
using jalrofen.app;
using jalrofen.system;
using jalrofen.utils;
using System.Collections.Generic;


namespace ixsavo.view.beam.controller {
    class FallingLoadMasterController {

        public BeamInteractionController beamController;
        public IAnimationService animationService { get; set; }


        private readonly HashSet<AbstractLoadOrSupportInteractionController> fallingLoads =
            new HashSet<AbstractLoadOrSupportInteractionController>();

        private readonly Lockable fallingLoadsLockable = new Lockable("falling-animation");


        /// <summary>
        /// Copies the set while holding the lock, so callers can iterate the copy while ticks keep
        /// removing entries from the live set.
        /// </summary>
        public List<AbstractLoadOrSupportInteractionController> shallowCopyFallingLoads() {
            return fallingLoadsLockable.mutex(() => new List<AbstractLoadOrSupportInteractionController>(fallingLoads));
        }


        public void beginLoadFallingAnimation(AbstractLoadOrSupportInteractionController[] loads) {
            fallingLoadsLockable.mutex(delegate {
                foreach (AbstractLoadOrSupportInteractionController c in loads) {
                    // initFall runs before the load joins the set, so the load's first step sees a
                    // started fall; re-adding a load already present restarts its fall but does
                    // not duplicate it.
                    c.PhysicsController.initFall();
                    fallingLoads.Add(c);
                }
            });
            // Runs after the mutex block has finished, so the first tick already sees the new
            // loads.
            triggerOrRefreshAnimationLoop();
        }

        private void triggerOrRefreshAnimationLoop() {
            // The arguments are an empty start callback, a per-tick callback and an end callback
            // that empties the set.
            animationService.ensureAnimation(
                fallingLoadsLockable,
                Configuration.Current.FallingTransitionLength,
                delegate { },
                delegate (ITransitionController controller) {
                    // The redraw is requested only when heartbeat stepped at least one load, so an
                    // empty set causes no invalidation.
                    if (heartbeat(controller)) {
                        beamController.frontViewDirty.raiseFlagMutex(null);
                        beamController.invokeInvalidates();
                    }
                },
                delegate {
                    fallingLoadsLockable.mutex(delegate {
                        fallingLoads.Clear();
                    });
                }
            );
        }

        private bool heartbeat(ITransitionController controller) {
            return fallingLoadsLockable.mutex(delegate {
                // Scales the frame delta by the configured multiplier; for example, dT 0.016 with
                // a multiplier of 2 gives a step of 0.032.
                var timeStep = Configuration.Current.dTMultiplier * controller.dT;
                var anyActive = false;
                // Removals are gathered first because removing from a HashSet while enumerating it
                // throws InvalidOperationException.
                var fallOffs = new HashSet<AbstractLoadOrSupportInteractionController>();
                foreach (AbstractLoadOrSupportInteractionController c in fallingLoads) {
                    c.PhysicsController.step(timeStep);
                    // A load counts as active for this tick even if it is then removed for leaving
                    // the visible region.
                    anyActive = true;
                    if (!c.PhysicsController.isWithinVisibleRegion) {
                        fallOffs.Add(c);
                    }
                }
                foreach (var c in fallOffs) {
                    fallingLoads.Remove(c);
                }
                return anyActive;
            });
        }
    }
}
