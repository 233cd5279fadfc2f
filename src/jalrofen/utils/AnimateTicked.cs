using System;
using jalrofen.app;

namespace jalrofen.utils;

/// <summary> Runs a frame-by-frame transition of an object on the app's animation service. </summary>
internal static class AnimateTicked {

    /// A transition of the normal length.
    public static void normal(object? animatedObject, Action? before, Action<ITransitionController> tick, Action after) {
        // A null object is replaced by a fresh one, equal to no other, and a null before by a
        // no-op.
        App.Current.JalrofenServices.AnimationService.ensureAnimation(
            animatedObject ?? new object(),
            Configuration.Current.TransitionLength,
            before ?? (() => { }),
            tick,
            after);
    }
}
