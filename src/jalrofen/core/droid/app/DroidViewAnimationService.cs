using System;
using jalrofen.utils;

namespace jalrofen.core.droid.app;

/// <summary>
/// Records the view changes of an animation and commits them. The stand-in host draws a frame only when it is
/// asked for a picture, so the changes take effect at once and the completion runs when they are committed.
/// </summary>
class DroidViewAnimationService
{
    /// <summary>
    /// ThreadStatic fields start null on every thread, so ThreadInstance creates one per thread
    /// lazily.
    /// </summary>
    [ThreadStatic] static DroidViewAnimationService threadInstance;

    public static DroidViewAnimationService ThreadInstance => threadInstance ??= new DroidViewAnimationService();

    public double duration { get; private set; }

    public void startRecording(double duration)
    {
        this.duration = duration;
    }

    public void commitAnimation(Action? then)
    {
        then.InvokeEvent();
    }
}
