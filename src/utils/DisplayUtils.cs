using System;
using System.Globalization;
using jalrofen.app;

namespace jalrofen.utils;

/// <summary>
/// Numbers as the user reads them: rounded to the significant figures of the notation setting, in
/// engineering (exponent a multiple of 3) or scientific notation when far from 1.
/// </summary>
internal static class DisplayUtils {

    /// <summary> The number rounded to the notation's significant figures plus <paramref name="additionalPlaces"/>. </summary>
    public static string roundedNumberWithXAdditionalPlaces(double value, int additionalPlaces, number_display_formatting notation) {
        var figures = Math.Max(1, notation.significantFigures + additionalPlaces);
        var rounded = MathUtils.RoundSignificantFigures(value, figures);
        if (rounded == 0 || !rounded.isANumber()) {
            return rounded.ToString(CultureInfo.CurrentCulture);
        }

        var exponent = (int)Math.Floor(Math.Log10(Math.Abs(rounded)));
        if (exponent >= -3 && exponent < 6) {
            return rounded.ToString("0.############", CultureInfo.CurrentCulture);
        }

        if (notation.isEngineering) {
            exponent = (int)Math.Floor(exponent / 3.0) * 3;
        }
        var mantissa = MathUtils.RoundSignificantFigures(rounded / Math.Pow(10, exponent), figures);
        return $"{mantissa.ToString("0.############", CultureInfo.CurrentCulture)}E{exponent}";
    }
}
