using ixtaro;
using ixtaro.numerics;
using ixsavo.app;
using ixsavo.i18n;
using ixsavo.imperial;
using ixsavo.model.library;
using S = ixsavo.i18n.Strings;
using sw = ixsavo.model.design.StringWithDependencies;
namespace ixsavo.model.design.loads;
using JsonIgnoreAttribute = Newtonsoft.Json.JsonIgnoreAttribute;
using EmptyObjectHandling = Newtonsoft.Json.NullValueHandling;

internal class LoadModel : SinglePointThingOnABeam, IThingOnABeam, ILoad, HasAngle {
    public string id { get; set; }

    [JsonIgnore]
    public value_with_units displayReferencePosition => position;
    public value_with_units position { get; set; }
    public value_with_units magnitude { get; set; }
    public unit_info rightSideDisplayUnits { get; set; }

    public string type { get; set; }
    public string category { get; set; }

    public value_with_units? angle { get; set; }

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
