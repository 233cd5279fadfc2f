/*
 * Finds roots with a damped Newton iteration, one coordinate at a time. The array form sweeps the
 * coordinates so that, after reaching coordinate i, it re-solves i, i-1 and so on down to 0; for
 * two unknowns the order is 0, then 1, then 0. Any failed single-coordinate solve makes the whole
 * result null.
 */
using jalrofen.util.collections;
using ixtaro.numerics;
using System;

namespace ixtaro.solvers
{
	class Newton
	{
		/// <summary>
		/// Shared by all calls, this caps the steps of each single-coordinate solve.
		/// </summary>
		public static int MaxIterations = 1000;

		public static NumericValue? solve(Func<NumericValue, NumericValue> f, Func<NumericValue, NumericValue> dF, NumericValue x0)
		{
			// Wraps the scalar functions as functions of a one-element array.
			var result = solve(x => f(x[0]), x => dF(x[0]), new NumericValue[] { x0 });
			return result is null ? null : result.first();
		}

		public static NumericValue[] solve(Func<NumericValue[], NumericValue> F, Func<NumericValue[], NumericValue> dF, NumericValue[] x0)
		{
			var sol = x0;
			for (var i = 0; i < x0.Length; i++)
			{
				for (var j = i; j >= 0; j--)
				{
					sol = newton(F, dF, sol, j);
					if (sol is null) return null;
				}
			}

			return sol;
		}

		/// <summary>
		/// The same dF is used whatever index is being solved. Working on a copy of x0, each step
		/// moves only x[index], by a tenth of the Newton step, -0.1 * F / dF. It returns null if
		/// the slope is zero or the step vanishes while F is not zero, or after MaxIterations
		/// steps.
		/// </summary>
		private static NumericValue[] newton(Func<NumericValue[], NumericValue> F, Func<NumericValue[], NumericValue> dF, NumericValue[] x0, int index)
		{
			NumericValue[] x = (NumericValue[])x0.Clone();
			int i = 0;

			do
			{
				NumericValue dFx = dF(x);
				NumericValue Fx = F(x);

				if (dFx.value == 0)
				{
					if (Fx.isZero()) return x;
					return null;
				}

				NumericValue step = -0.1 * Fx / dFx;
				if (step.isZero())
				{
					if (Fx.isZero()) return x;
					return null;
				}

				x[index] += step;
				i++;
			} while (i < MaxIterations);
			return null;
		}

		/// <summary>
		/// Central difference: evaluates F at half a step either side of x[index], restores that
		/// entry, and returns the slope.
		/// </summary>
		private static NumericValue differentiate(Func<NumericValue[], NumericValue> F, NumericValue[] x, int index, double step)
		{
			var xi = x[index];

			x[index] = xi - 0.5 * step;
			var pyLow = F(x);

			x[index] = xi + 0.5 * step;
			var pyHigh = F(x);

			x[index] = xi;

			return (pyHigh - pyLow) / step;
		}
	}

}
