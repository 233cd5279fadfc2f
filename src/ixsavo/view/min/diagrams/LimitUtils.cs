/*
 * Turns nullable numeric results into display text: format uses the controller's unit and notation
 * settings for a given semantic, and percent shows ratios as percentages.
 */
using ixtaro.numerics;
using ixtaro.strings;
using ixsavo.view.design.controller;
using static jalrofen.utils.MathUtils;
using static jalrofen.utils.DisplayUtils;

namespace ixsavo.view.min.diagrams;

static class LimitUtils {
    public static string format(BeamDesignViewController controller,
        NumericValue? value, string semantic, string? fallback = null)
    {
        if (value == null) return fallback ?? "?";

        // The cleaned value is divided by the user's unit factor for this semantic before it is
        // formatted.
        var v = value.Value.cleanValue();

        return valueInPreferredUnits(v / controller.userUnits[semantic],
            semantic, controller.userUnits,
            controller.notation,
            true, false, true, false, true
        );
    }

    /// <summary>
    /// The ratio is multiplied by 100 before rounding to two significant figures; for example,
    /// 0.1234 becomes 12.34 and is then rounded.
    /// </summary>
    public static string percent(NumericValue? value, string? fallback = null) =>
        value == null ? fallback ?? "?" : $"{RoundSignificantFigures(value.Value.cleanValue() * 100d, 2)}%";
}
