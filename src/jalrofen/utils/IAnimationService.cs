/*
 * Contract for animating an object over a time through before, tick and after callbacks.
 */
using System;

namespace jalrofen.utils;

internal interface IAnimationService {
    void ensureAnimation(object animatedObject, double time, Action before, Action<ITransitionController> tick, Action after);
}
