/*
 * Describes a single-point load on a beam: position, magnitude, type, category, display units and
 * an optional angle, with clone giving a property-by-property copy.
 */
using ixtaro;
using ixtaro.numerics;
namespace ixsavo.model.design.loads;
using JsonIgnoreAttribute = Newtonsoft.Json.JsonIgnoreAttribute;
using EmptyObjectHandling = Newtonsoft.Json.NullValueHandling;

internal class LoadModel : SinglePointThingOnABeam, IThingOnABeam, ILoad, HasAngle {
    public string id { get; set; }

    /// <summary>
    /// Kept out of JSON and always equal to position.
    /// </summary>
    [JsonIgnore]
    public value_with_units displayReferencePosition => position;
    public value_with_units position { get; set; }
    public value_with_units magnitude { get; set; }
    public unit_info rightSideDisplayUnits { get; set; }

    public string type { get; set; }
    public string category { get; set; }

    public value_with_units? angle { get; set; }

    /// <summary>
    /// Copies every stored property, so a null angle stays null.
    /// </summary>
    public LoadModel clone() => new LoadModel {
        id = id,
        type = type,
        category = category,
        position = position,
        magnitude = magnitude,
        rightSideDisplayUnits = rightSideDisplayUnits,
        angle = angle,
    };
}
