/*
 * Extension methods that turn an int or double straight into a NumericValue by forwarding to
 * NumericValue.pure or NumericValue.approx; AggressiveInlining asks the JIT to inline each
 * forwarding call.
 */
using System.Runtime.CompilerServices;

namespace ixtaro.numerics;

static class NumericsExtensions
{
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static NumericValue pure (this int value)
	{
		return NumericValue.pure(value);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static NumericValue pure (this double value)
	{
		return NumericValue.pure(value);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static NumericValue approx (this double value)
	{
		return NumericValue.approx(value);
	}
}
