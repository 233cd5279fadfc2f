namespace ixsavo.model.strength;

/// <summary>
/// The compressive strengths Pn of AISC 360 chapter E: flexural buckling about each axis,
/// and torsional or flexural-torsional buckling.
/// </summary>
class compression_strength
{
    /// <summary>
    /// Nominal Pn values; strength_result.withSafetyFactor turns each into an allowed strength.
    /// </summary>
    public strength_result? flexuralBucklingXX;
    public strength_result? flexuralBucklingYY;
    public strength_result? torsionalBuckling;
}
