using System;
using System.Globalization;
using jalrofen.app;
using jalrofen.config;
using ixtaro.numerics;

namespace jalrofen.utils;

/// <summary>
/// Numbers as the user reads them: rounded to the significant figures of the notation setting, in
/// engineering (exponent a multiple of 3) or scientific notation when far from 1.
/// </summary>
internal static class DisplayUtils {

    /// <summary> The user's decimal separator (one or more characters). </summary>
    public static string unsafeDecimalSeparator() => CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;

    /// <summary>
    /// A number being typed, as the user reads it: with <paramref name="decimalPlaces"/> decimals and digit groups in the
    /// user's culture, the decimal separator after it while decimals are about to be typed, a lone minus sign while only
    /// the sign is typed.
    /// </summary>
    public static string localizedNumberRepresentation(decimal value, int decimalPlaces, bool hasTrailingDecimal, bool isEmptyNegative) {
        if (isEmptyNegative) {
            return CultureInfo.CurrentCulture.NumberFormat.NegativeSign;
        }
        // Negative decimalPlaces count as 0; 1234.5 with 2 gives "1,234.50" where the culture
        // groups with commas and uses a period.
        var number = value.ToString("N" + Math.Max(0, decimalPlaces), CultureInfo.CurrentCulture);
        // Appended so that "12." still shows its separator while decimals are yet to be typed.
        return hasTrailingDecimal ? number + unsafeDecimalSeparator() : number;
    }

    /// <summary> The number rounded to the notation's significant figures plus <paramref name="additionalPlaces"/>. </summary>
    public static string roundedNumberWithXAdditionalPlaces(double value, int additionalPlaces, number_display_formatting notation) {
        var figures = Math.Max(1, notation.significantFigures + additionalPlaces);
        var rounded = MathUtils.RoundSignificantFigures(value, figures);
        // Zero, NaN and infinities are printed as they are; Log10 below gives no usable exponent
        // for them.
        if (rounded == 0 || !rounded.isANumber()) {
            return rounded.ToString(CultureInfo.CurrentCulture);
        }

        var exponent = (int)Math.Floor(Math.Log10(Math.Abs(rounded)));
        // Plain form for magnitudes from 0.001 up to just below 1,000,000.
        if (exponent >= -3 && exponent < 6) {
            return rounded.ToString("0.############", CultureInfo.CurrentCulture);
        }

        if (notation.isEngineering) {
            // Rounds the exponent down to a multiple of 3: 0.000123 has exponent -4, which becomes
            // -6, printed "123E-6".
            exponent = (int)Math.Floor(exponent / 3.0) * 3;
        }
        // Rounded again to remove the binary noise of the division.
        var mantissa = MathUtils.RoundSignificantFigures(rounded / Math.Pow(10, exponent), figures);
        return $"{mantissa.ToString("0.############", CultureInfo.CurrentCulture)}E{exponent}";
    }

    /// <summary>
    /// The value in its own (display) units: rounded to the notation's significant figures (or to
    /// <paramref name="maxSignificantFigures"/>), in exponent form when far from 1 if abbreviated, followed by the units' symbol.
    /// </summary>
    public static string compactValueInValueUnits(this value_with_units value, number_display_formatting notation, bool abbreviated = true, bool includeUnits = true, bool trimZeroMantissa = true, int? maxSignificantFigures = null, bool includeComma = true) {
        var v = value.ValueInUserUnits;
        var figures = Math.Max(1, maxSignificantFigures ?? notation.significantFigures);
        string number;
        if (abbreviated) {
            // Passing figures minus the notation's figures makes the total come out as figures.
            number = roundedNumberWithXAdditionalPlaces(v, figures - notation.significantFigures, notation);
        } else {
            var rounded = MathUtils.RoundSignificantFigures(v, figures);
            // Exponent 0 for zero or non-numbers, where Log10 gives none.
            var exponent = rounded == 0 || !rounded.isANumber() ? 0 : (int)Math.Floor(Math.Log10(Math.Abs(rounded)));
            // Decimals left after the integer digits: 3 figures of 1234.5 give 1230 and none, and
            // of 0.012345 give 0.0123 and four.
            var decimals = new string(trimZeroMantissa ? '#' : '0', Math.Max(0, figures - 1 - exponent));
            number = rounded.ToString((includeComma ? "#,0" : "0") + (decimals.Length > 0 ? "." + decimals : ""), CultureInfo.CurrentCulture);
        }
        return includeUnits ? $"{number} {value.UserUnits.getDisplay()}" : number;
    }

    /// <summary>
    /// The value in the units the user prefers for <paramref name="semantic"/> (in its own units where there is none), as the screens show numbers.
    /// </summary>
    /// <param name="rounding">to the notation's significant figures; else to two more</param>
    /// <param name="prefix">a number far from 1 written with an exponent (as compactValueInValueUnits does); else in full</param>
    /// <param name="useShortForm">without thousands separators</param>
    /// <param name="emptyIfZero">nothing where the value is zero</param>
    /// <param name="useShortPrefix">the exponent a multiple of 3 (the steps of the unit prefixes) whatever the notation</param>
    /// <param name="includeResultUnits">the units after the number</param>
    /// <param name="abbreviatedUnits">the units by their symbol; else by their name</param>
    public static string valueInPreferredUnits(value_with_units value, string semantic, LightweightUserUnitsFacade userUnits, number_display_formatting notation, bool rounding = true, bool prefix = true, bool useShortForm = false, bool emptyIfZero = false, bool useShortPrefix = false, bool includeResultUnits = true, bool abbreviatedUnits = true) {
        // No semantic (an input that names none, a type with no default semantic): the value keeps the units it carries.
        var inUserUnits = semantic == null ? value : value.CopyWithNewUserUnits(userUnits, semantic);
        if (emptyIfZero && inUserUnits.ValueInUserUnits == 0) {
            return "";
        }
        // with copies the notation, forcing engineering without changing the caller's setting.
        var number = compactValueInValueUnits(inUserUnits, useShortPrefix ? notation with { type = "engineering" } : notation, abbreviated: prefix, includeUnits: false,
                maxSignificantFigures: notation.significantFigures + (rounding ? 0 : 2), includeComma: !useShortForm);
        if (!includeResultUnits) {
            return number;
        }
        var units = inUserUnits.UserUnits;
        // The long form uses legacyLongId with hyphens turned into spaces, falling back to the
        // symbol when it is missing.
        return $"{number} {(abbreviatedUnits ? units.getDisplay() : units.data?.legacyLongId?.Replace('-', ' ') ?? units.getDisplay())}";
    }
}
