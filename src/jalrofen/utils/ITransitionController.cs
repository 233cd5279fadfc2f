namespace jalrofen.utils;

/// <summary>
/// Handed to each tick callback given to IAnimationService.ensureAnimation.
/// </summary>
internal interface ITransitionController {
    double Fraction { get; }
    /// <summary> The milliseconds since the tick before. </summary>
    double dT { get; }
    void stop();
}
