namespace ixsavo.model.calculation;

/// <summary> The compression check's settings for a design: the safety factor and the effective length factors K. </summary>
internal class compression_params
{
    public double safetyFactor { get; set; }
    /// <summary>
    /// kx and ky may be null, while kz always has a value.
    /// </summary>
    public double? kx { get; set; }
    public double? ky { get; set; }
    public double kz { get; set; }
}
