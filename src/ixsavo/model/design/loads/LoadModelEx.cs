/*
 * Describes a load defined by two points, each with its own position and magnitude, along with
 * type, category, display units, an optional angle and a flag that is not serialized.
 */
using ixtaro;
using ixtaro.numerics;
namespace ixsavo.model.design.loads;

using unit_info = ixtaro.numerics.unit_info;
using JsonIgnoreAttribute = Newtonsoft.Json.JsonIgnoreAttribute;

internal class LoadModelEx : IThingOnABeam, ILoad, HasAngle {
    public string id { get; set; }

    /// <summary>
    /// Not serialized; reports the first point's position only.
    /// </summary>
    [JsonIgnore]
    public value_with_units displayReferencePosition => position1;

    public value_with_units position1 { get; set; }
    public value_with_units magnitude1 { get; set; }

    public value_with_units  position2 { get; set; }
    public value_with_units magnitude2 { get; set; }

    public unit_info rightSideDisplayUnits { get; set; }

    public string type { get; set; }
    public string category { get; set; }

    public value_with_units? angle { get; set; }

    /// <summary>
    /// Excluded from JSON, so it reverts to false when data is loaded.
    /// </summary>
    [JsonIgnore]
    public bool _isBeamWeight { get; set; }

    /// <summary>
    /// Leaves out _isBeamWeight, so a clone always starts with it false.
    /// </summary>
    public LoadModelEx clone() => new LoadModelEx {
        id = id,
        type = type,
        category = category,
        magnitude1 = magnitude1,
        magnitude2 = magnitude2,
        position1 = position1,
        position2 = position2,
        rightSideDisplayUnits = rightSideDisplayUnits,
        angle = angle,
    };
}
