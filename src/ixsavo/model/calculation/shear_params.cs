namespace ixsavo.model.calculation;

/// <summary> The shear check's settings for a design. </summary>
internal class shear_params
{
    /// <summary>
    /// The safety factor Ω of the shear check.
    /// </summary>
    public double safetyFactor { get; set; }
    /// <summary> The clear distance a between transverse stiffeners; null for an unstiffened web. </summary>
    public double? stiffenerSpacing { get; set; }
    public bool displayStiffenerSpacing { get; set; }
}
