using ixtaro.numerics;

namespace ixsavo.model.design;

/// <summary>
/// The material of a design: the values the analysis and the checks use, in the user's units.
/// </summary>
internal struct material_model {
    /// <summary> The library material the values come from; none once the user edits them. </summary>
    public material_reference? reference { get; set; }
    public string? renderHint { get; set; }

    /// <summary>
    /// E, which the solver pairs with I. It is not nullable, unlike the shear modulus and the
    /// strengths below, which may be missing.
    /// </summary>
    public value_with_units elasticModulus { get; set; }
    public value_with_units? shearModulus { get; set; }
    public value_with_units weightDensity { get; set; }

    public value_with_units? yieldStrength { get; set; }
    public value_with_units? minimumTensileStrength { get; set; }
    public value_with_units? bendingStrength { get; set; }
    public value_with_units? negativeBendingStrength { get; set; }
    public value_with_units? shearStrength { get; set; }
}
