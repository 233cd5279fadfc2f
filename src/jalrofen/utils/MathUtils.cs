using System;

namespace jalrofen.utils;

internal static class MathUtils {

    /// <summary>
    /// A NaN value passes through, because every comparison with it is false.
    /// </summary>
    public static double clamp(this double value, in double min, in double max) => value < min ? min : value > max ? max : value;

    public static int clamp(this int value, int min, int max) => value < min ? min : value > max ? max : value;

    public static decimal clamp(this decimal value, decimal min, decimal max) => value < min ? min : value > max ? max : value;

    public static bool isANumber(this double value) => !double.IsNaN(value) && !double.IsInfinity(value);

    public static double RoundSignificantFigures(double value, int significantFigures) {
        // This also keeps Log10 away from zero, which has no magnitude.
        if (value == 0 || !value.isANumber()) {
            return value;
        }
        var scale = Math.Pow(10, Math.Floor(Math.Log10(Math.Abs(value))) + 1 - significantFigures);
        // 12345 to 2 figures: the scale is 1,000, Round(12.345) is 12, giving 12000; midpoints
        // round to even, so 125 gives 120.
        return Math.Round(value / scale) * scale;
    }

    public static void swap<T>(ref T a, ref T b) => (a, b) = (b, a);

    public static bool isNotANumber(this double value) => !value.isANumber();

    /// <summary> The value a fraction t of the way from a to b. </summary>
    public static double interpolate(double t, double a, double b) => a + (b - a) * t;

    /// <summary> The base raised to a whole power, exactly, in decimals. </summary>
    public static decimal decimalPow(int exponent, decimal @base) {
        var result = decimal.One;
        // An exponent of 0 or less gives 1; overflow throws OverflowException.
        for (var i = 0; i < exponent; i++)
            result *= @base;
        return result;
    }
    /// <summary> a - b, computed in decimals so that input values such as 0.1 and 0.3 give back their exact difference. </summary>
    public static double subtractUsingDecimals(double a, double b) => (double)((decimal)a - (decimal)b);

    /// <summary> a + b, computed in decimals so that input values such as 0.1 and 0.2 give back their exact sum. </summary>
    public static double addUsingDecimals(double a, double b) => (double)((decimal)a + (decimal)b);

    /// <summary> The sign of a force or moment: -1 for a negative value, else 1. </summary>
    public static double getSign(this double value) => value < 0 ? -1 : 1;

    /// <summary> The value clamped to [0, 1]. </summary>
    public static double clampToUnity(this double value) => value.clamp(0, 1);

    /// <summary> Whether the value is too large (either sign) to be held as a decimal, the type values are persisted in. </summary>
    public static bool isLargerThanDecimal(this double value) => Math.Abs(value) >= (double)decimal.MaxValue;

    /// <summary> The value clamped to [min, max], for plain calls (a <c>using static</c> of this class does not bring its extension methods in). </summary>
    public static double clamp(double value, double min, double max) => value.clamp(min, max);
}
