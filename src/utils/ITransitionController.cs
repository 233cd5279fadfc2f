namespace jalrofen.utils;

internal interface ITransitionController {
    double Fraction { get; }
    void stop();
}
