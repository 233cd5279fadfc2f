namespace ixsavo.model.calculation;

/// <summary> The flexure check's settings for a design, with what the section gives ahead of the spans. </summary>
internal class flexure_params
{
    public double safetyFactor { get; set; }
    public ltb? ltb { get; set; }
    public double? unbracedLength { get; set; }
    public double? maxSpanLength { get; set; }
    /// <summary>
    /// The flags are separate from the values, so a value may be set while its flag is off.
    /// </summary>
    public bool usesUnbracedLength { get; set; }
    public bool usesLTB { get; set; }
    public double? Mp_allowed { get; set; }
    public double? Mr_allowed { get; set; }
    /// <summary> The lateral-torsional buckling modification factor; 1.0 where none is given. </summary>
    public double? Cb { get; set; }
}
