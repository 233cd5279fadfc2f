/*
 * Floating-point number carried together with an error bound, so that arithmetic can tell whether
 * a result is zero within its accumulated rounding. The bound is kept as a reference scaled by
 * ERROR_REFERENCE_CONVERSION, and ErrorEstimate turns it into an absolute bound. Sums add
 * references, products and quotients use first-order rules, and the math functions evaluate at
 * both ends of the error interval. isZero and cleanValue snap values within their bound to zero,
 * and comparisons and equality go through them.
 */
using System;
using System.Runtime.CompilerServices;
using jalrofen.vectors;

namespace ixtaro.numerics;

#pragma warning disable CA2225

internal readonly struct NumericValue
{
    public const double          ERROR_REFERENCE_CONVERSION = 2e-15;
    public readonly      double  value;
    public readonly      double  errorReference;
    public               double  ErrorEstimate => errorReference * ERROR_REFERENCE_CONVERSION;

    [MethodImpl(MethodImplOptions.AggressiveInlining)] internal NumericValue(double value, double errorReference)
    {
        this.value          = value;
        // An exact zero always gets a zero reference, so a zero produced anywhere stays exactly
        // zero.
        this.errorReference = value == 0 ? 0 : errorReference;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static implicit operator NumericValue(int integer) => NumericsExtensions.pure(integer);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static implicit operator NumericValue(double value) => NumericsExtensions.approx(value);

    public override bool Equals(object obj)
    {
        if (obj is not NumericValue other) return false;
        return areEqual(this, other);
    }

    public override int GetHashCode() => cleanValue().GetHashCode();

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static NumericValue pure(double value) => new(value, 0);

    /// <summary>
    /// The reference equals the magnitude, so the error estimate is 2e-15 times the value:
    /// approx(1000) has ErrorEstimate 2e-12.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static NumericValue approx(double value) => new(value, Math.Abs(value));

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static NumericValue copy(NumericValue value) => new(value.value, value.errorReference);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static NumericValue operator -(NumericValue a) => new(-a.value, a.errorReference);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static NumericValue operator +(NumericValue a, NumericValue b) => new(a.value + b.value, a.errorReference + b.errorReference);

    /// <summary>
    /// Subtraction adds the references too, since the error of either operand can move the
    /// difference either way.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static NumericValue operator -(NumericValue a, NumericValue b) => new(a.value - b.value, a.errorReference + b.errorReference);

    [MethodImpl(MethodImplOptions.AggressiveInlining)] public static NumericValue operator *(int a, NumericValue b) => pure(a) * b;

    /// <summary>
    /// The cross term is scaled once by the constant because a product of two references is
    /// otherwise in squared units; approx(2) * approx(3) has value 6 and reference 6 + 6 + 1.2e-14,
    /// about 12.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static NumericValue operator *(NumericValue a, NumericValue b) => new(a.value               * b.value,
                                                                                 (Math.Abs(a.value * b.errorReference) + Math.Abs(b.value * a.errorReference) + ERROR_REFERENCE_CONVERSION * a.errorReference * b.errorReference));

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static NumericValue operator /(NumericValue a, NumericValue b)
    {
        var   value = a.value / b.value;
        // The first term carries the numerator's error; the second recomputes the quotient with
        // the denominator moved up and down by its absolute error, keeps the larger shift and
        // divides by the constant to return to reference units.
        var   err   = a.errorReference / Math.Abs(b.value) + Math.Max(Math.Abs(value - a.value / (b.value + ERROR_REFERENCE_CONVERSION * b.errorReference)), Math.Abs(value - a.value / (b.value - ERROR_REFERENCE_CONVERSION * b.errorReference))) / ERROR_REFERENCE_CONVERSION;
        return new NumericValue(value, err);
    }

    /// <summary>
    /// Comparisons use clean values, so a value within its own error counts as 0 even when its raw
    /// double is slightly positive or negative.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)] public static bool operator >(NumericValue  a, NumericValue b) => a.cleanValue() > b.cleanValue();
    [MethodImpl(MethodImplOptions.AggressiveInlining)] public static bool operator <(NumericValue  a, NumericValue b) => a.cleanValue() < b.cleanValue();
    [MethodImpl(MethodImplOptions.AggressiveInlining)] public static bool operator >=(NumericValue a, NumericValue b) => a.cleanValue() >= b.cleanValue();
    [MethodImpl(MethodImplOptions.AggressiveInlining)] public static bool operator <=(NumericValue a, NumericValue b) => a.cleanValue() <= b.cleanValue();

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool isZero() => value == 0 || Math.Abs(value) <= ERROR_REFERENCE_CONVERSION * errorReference;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool isNotZero() => !isZero();

    /// <summary>
    /// True only for a nonzero double that still lies within its error bound, which isZero treats
    /// as zero.
    /// </summary>
    public bool isErrorHigherThanNonZeroValue()
    {
        return isZero() && !(value == 0);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)] public double cleanValue() => isZero() ? 0 : value;

    /// <summary>
    /// Value in scientific notation with up to four fractional digits, then ± the absolute error
    /// estimate.
    /// </summary>
    public override string ToString() => $"{value:0.####E-0} ±{ERROR_REFERENCE_CONVERSION * errorReference:0.E-0}";

    public static NumericVector operator *(NumericValue a, Bector b)
    {
        var s   = b.Length;
        var res = NumericVector.ofSize(s);
        for (var i = 0; i < s; i++)
            if (b.values[i]) res.values[i] = a;
        return res;
    }

    public static NumericVector operator *(Bector b, NumericValue a) => a * b;
    [MethodImpl(MethodImplOptions.AggressiveInlining)] public NumericValue Abs() => new(Math.Abs(value), errorReference);
    /// <summary>
    /// Equal when the difference lies within the combined error of both operands, so two values can
    /// each equal a third without equaling each other.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)] public static bool areEqual(NumericValue a, NumericValue b) => (a - b).isZero();
    public static NumericValue max(NumericValue a, NumericValue b) => a > b ? a : b;
    public static NumericValue min(NumericValue a, NumericValue b) => a < b ? a : b;

    #region Compound convert and pure math functions

    private static NumericValue compute(NumericValue x, Func<double, double> f)
    {
        var y = f(x.value);
        // d is the absolute error; f is evaluated at value ± d and the larger deviation becomes
        // the new error, converted back to reference units.
        var d = ERROR_REFERENCE_CONVERSION * x.errorReference;
        var l = f(x.value - d);
        var r = f(x.value + d);
        var e = Math.Max(Math.Abs(y - l), Math.Abs(y - r));
        return new NumericValue(y, e / ERROR_REFERENCE_CONVERSION);
    }

    private static NumericValue compute(NumericValue x, NumericValue y, Func<double, double, double> f)
    {
        var v    = f(x.value, y.value);
        var dX   = ERROR_REFERENCE_CONVERSION * x.errorReference;
        var dY   = ERROR_REFERENCE_CONVERSION * y.errorReference;
        // All four corners of the error box are tried because f may change most when both inputs
        // move together or in opposite directions.
        var ll   = f(x.value - dX, y.value - dY);
        var lr   = f(x.value - dX, y.value + dY);
        var rl   = f(x.value + dX, y.value - dY);
        var rr   = f(x.value + dX, y.value + dY);
        var diff = Math.Max(Math.Max(Math.Abs(v - ll), Math.Abs(v - lr)), Math.Max(Math.Abs(v - rl), Math.Abs(v - rr)));
        return new NumericValue(v, diff / ERROR_REFERENCE_CONVERSION);
    }

    public static NumericValue sin(NumericValue x)
    {
        return compute(x, Math.Sin);
    }

    public static NumericValue cos(NumericValue x)
    {
        return compute(x, Math.Cos);
    }

    public static NumericValue sqrt(NumericValue x)
    {
        return compute(x, Math.Sqrt);
    }

    public static NumericValue atan2(NumericValue x, NumericValue y)
    {
        return compute(x, y, Math.Atan2);
    }


    public static NumericValue acos(NumericValue x)
    {
        return compute(x, Math.Acos);
    }

    #endregion

    public static readonly NumericValue MinValue = new(double.MinValue, 0);
    public static readonly NumericValue MaxValue = new(double.MaxValue, 0);
    public static readonly NumericValue NaN      = new(double.NaN, 0);
}
