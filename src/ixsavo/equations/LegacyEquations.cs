/*
 * Converts legacy point forces, point moments and distributed loads into coefficient equations
 * over [left, right]. It selects a ReactionFormulas routine by each load's type string and
 * flattens all results into one array.
 */
using ixsavo.model.solver;
using jalrofen.system;
using jalrofen.util.collections;
using ixsavo.model.equations;
using shafter.utils;
using ixtaro.numerics;

namespace ixsavo.equations
{
    static class LegacyEquations
    {

		public static coefficient_equations[] getEquations(NumericValue left, NumericValue right, NumericValue E, NumericValue I, LoadPrimitive[] legacy)
		{
			return legacy.flatMap((r) =>
			{
				var EI = E * I;
				return _getEquations(r, left, right, EI);
			}).toArray();
		}

		static coefficient_equations[] _getEquations(LoadPrimitive r, NumericValue left, NumericValue right, NumericValue EI)
		{
			// Distributed loads pass (X, value) pairs for both ends, start at Position and end at
			// PositionB. Any other type string is treated as impossible.
			return r.loadType switch
			{
				"force" => ReactionFormulas.evaluateForce(EI, r.Position.approx(), r.Value, r.ValueX, left, right),
				"moment" => ReactionFormulas.evaluateMoment(EI, r.Position.approx(), r.Value, left, right),
				"distributed" => ReactionFormulas.evaluateDistributedForce(EI, r.Position.approx(), (r.ValueX, r.Value), r.PositionB.approx(), (r.ValueBX, r.ValueB), left, right),
				_ => Conditions.assert.thisNeverReturns<coefficient_equations[]>("This never happens, seriously.")
			};
		}
    }
}
