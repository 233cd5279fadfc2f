/*
 * Names the load kinds as string constants.
 */
using ixtaro;
using ixtaro.numerics;
namespace ixsavo.model.design.loads;

internal static class LoadType {
    public const string Force = "force";
    public const string Moment = "moment";
    public const string Distributed = "distributed";

    /// <summary>
    /// Holds the three constants in declaration order.
    /// </summary>
    public static string[] all = new[] {
        Force,
        Moment,
        Distributed,
    };
}
