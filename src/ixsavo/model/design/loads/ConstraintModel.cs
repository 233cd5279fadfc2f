/*
 * Holds one beam constraint: its type, position, display units and optional vertical settlement
 * and spring constant, with clone producing a field-by-field copy.
 */
using ixtaro;
using ixtaro.numerics;
namespace ixsavo.model.design.loads;

using JsonIgnoreAttribute = Newtonsoft.Json.JsonIgnoreAttribute;

internal class ConstraintModel : SinglePointThingOnABeam, IThingOnABeam {
    public string id { get; set; }
    public string type { get; set; }

    /// <summary>
    /// Not serialized; it always reads position.
    /// </summary>
    [JsonIgnore]
    public value_with_units displayReferencePosition => position;
    public value_with_units position { get; set; }

    public unit_info rightSideDisplayUnits { get; set; }

    public value_with_units? settlementY { get; set; }
    public value_with_units? springConstantY { get; set; }

    /// <summary>
    /// Builds a new zero value of the ForceDensity measurement type on each access.
    /// </summary>
    public static value_with_units zeroSpringConstant =>
        new value_with_units(0.0, MeasurementType.ForceDensity);

    /// <summary>
    /// Copies each stored property; displayReferencePosition needs no copy because it is computed
    /// from position.
    /// </summary>
    public ConstraintModel clone() => new ConstraintModel {
        id = id,
        type = type,
        position = position,
        rightSideDisplayUnits = rightSideDisplayUnits,
        settlementY = settlementY,
        springConstantY = springConstantY,
    };
}
