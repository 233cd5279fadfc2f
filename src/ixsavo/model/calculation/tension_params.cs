namespace ixsavo.model.calculation;

/// <summary> The tension check's settings for a design. </summary>
internal class tension_params
{
    /// <summary>
    /// Ω for yielding; preCalc defaults it to 1.67, and rupture's to 2.0.
    /// </summary>
    public double yieldingSafetyFactor { get; set; }
    public double ruptureSafetyFactor { get; set; }
    /// <summary> The effective net area over the gross area, Ae / Ag. </summary>
    public double effectiveNetAreaFactor { get; set; }
}
