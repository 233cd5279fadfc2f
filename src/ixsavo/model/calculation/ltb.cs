namespace ixsavo.model.calculation;

/// <summary>
/// Lateral-torsional buckling limits of a section (AISC 360 chapter F): the plastic moment Mp,
/// the moment Mr where inelastic buckling meets elastic buckling, and the limiting unbraced
/// lengths Lp (yielding) and Lr (inelastic buckling).
/// </summary>
internal record ltb
{
    /// <summary>
    /// Between Lp and Lr, the moment capacity runs linearly from Mp down to Mr.
    /// </summary>
    public double Mp { get; set; }
    public double Mr { get; set; }
    public double Lp { get; set; }
    public double Lr { get; set; }
}
