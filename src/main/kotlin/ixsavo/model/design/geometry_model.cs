using ixtaro.numerics;

namespace ixsavo.model.design;

/// <summary>
/// The cross-section of a design as the analysis sees it: its shape family, moment of inertia and area.
/// </summary>
internal struct geometry_model {
    public string? renderHint { get; set; }
    public value_with_units momentOfInertia { get; set; }
    public value_with_units area { get; set; }
}
