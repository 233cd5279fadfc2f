using ixtaro;
using ixsavo.app;
using ixsavo.i18n;
using ixsavo.imperial;
using ixtaro.numerics;
using S = ixsavo.i18n.Strings;
namespace ixsavo.model.design.loads;

internal static class LoadType {
    public const string Force = "force";
    public const string Moment = "moment";
    public const string Distributed = "distributed";

    public static string[] all = new[] {
        Force,
        Moment,
        Distributed,
    };
}
