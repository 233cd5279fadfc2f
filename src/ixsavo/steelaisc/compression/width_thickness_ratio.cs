namespace ixsavo.steelaisc.compression;

/// <summary>
/// A width-to-thickness ratio λ of an element in axial compression and its limit λr
/// (AISC 360 Table B4.1a): the element is nonslender where λ ≤ λr.
/// </summary>
struct width_thickness_ratio
{
    public double lambda;
    public double lambda_r;

    /// <summary>
    /// A ratio exactly at the limit counts as nonslender. NaN compares false, so it counts as
    /// slender.
    /// </summary>
    public slenderness slenderness => lambda <= lambda_r ? slenderness.nonslender : slenderness.slender;
}
