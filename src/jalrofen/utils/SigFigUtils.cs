using System;
using System.Globalization;

namespace jalrofen.utils;

/// <summary> Numbers written to a given count of significant figures, as the numpad's ruler labels them. </summary>
internal static class SigFigUtils {

    /// <summary>
    /// The value rounded to <paramref name="significantFigures"/>; with digit groups if <paramref name="includeComma"/>;
    /// written out in full if <paramref name="allowLongForm"/>, else in exponent form once it needs more digits than its
    /// figures; trailing zeros of the decimals dropped if <paramref name="trimZeros"/>; a plus sign before a positive value
    /// if <paramref name="showPlusSign"/>.
    /// </summary>
    public static string numberWithNSigFigs(double value, int significantFigures, bool includeComma, bool allowLongForm, bool trimZeros, bool showPlusSign) {
        // A figure count of zero or less is treated as one, so the digit strings built below never
        // get a negative length.
        var figures = Math.Max(1, significantFigures);
        var rounded = MathUtils.RoundSignificantFigures(value, figures);
        if (!rounded.isANumber()) {
            return rounded.ToString(CultureInfo.CurrentCulture);
        }
        // Decimal exponent of the leading digit: 1234 gives 3 and 0.05 gives -2. Zero is handled
        // apart because its logarithm is negative infinity.
        var exponent = rounded == 0 ? 0 : (int)Math.Floor(Math.Log10(Math.Abs(rounded)));
        var sign = showPlusSign && rounded > 0 ? "+" : "";
        // With '#' the format drops trailing zeros of the decimals; with '0' it keeps them.
        var zero = trimZeros ? '#' : '0';
        // Exponent form is used once the integer part has more digits than the figures, or the
        // value is below 0.001. 12345 at 3 figures becomes 1.23E4.
        if (!allowLongForm && (exponent >= figures || exponent < -3)) {
            // Rounded again because dividing by a power of ten can leave binary noise past the
            // last figure.
            var mantissa = MathUtils.RoundSignificantFigures(rounded / Math.Pow(10, exponent), figures);
            var mantissaFormat = figures > 1 ? "0." + new string(zero, figures - 1) : "0";
            return $"{sign}{mantissa.ToString(mantissaFormat, CultureInfo.CurrentCulture)}E{exponent}";
        }
        // Decimals left after the integer digits: 12.345 at 3 figures has exponent 1, so one
        // decimal, "12.3". Large values get none.
        var decimals = Math.Max(0, figures - 1 - exponent);
        var format = (includeComma ? "#,0" : "0") + (decimals > 0 ? "." + new string(zero, decimals) : "");
        return sign + rounded.ToString(format, CultureInfo.CurrentCulture);
    }
}
