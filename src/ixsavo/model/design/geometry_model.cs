using ixtaro.numerics;

namespace ixsavo.model.design;

/// <summary>
/// The cross-section of a design as the analysis sees it: its shape family, moment of inertia and area,
/// and the section it was taken from.
/// </summary>
internal struct geometry_model {
    public cross_section_reference? reference { get; set; }
    public string? renderHint { get; set; }
    /// <summary>
    /// The moment of inertia I, which the solver pairs with E as the beam's stiffness.
    /// </summary>
    public value_with_units momentOfInertia { get; set; }
    public value_with_units area { get; set; }
}
