/*
 * Describes one beam segment for the solver, with its stiffness values, loads and end constraints,
 * plus the constraint primitives and per-constraint results it refers to.
 */
using jalrofen.system;
using jalrofen.util.collections;

namespace ixsavo.model.solver {
	struct sub_problem_input {
		public bool isLast;
		public double left { get; set; }
		public double right { get; set; }
		public double E, I, A;
		public LoadPrimitive[] loads;
		public ConstraintPrimitive leftConstraint, rightConstraint;

		public double L => right - left;
		/// <summary>
		/// A segment counts as a cantilever when either end's constraint type is "floating".
		/// </summary>
		public bool isCantilever => leftConstraint.ConstraintType == "floating" || rightConstraint.ConstraintType == "floating";

		/// <summary>
		/// The left end is always inside the range; the right end counts only when rightInclusive
		/// is true. With left 0 and right 4, x = 4 passes only in that case.
		/// </summary>
		public bool inRange(double x, bool rightInclusive) {
			return x >= left && (rightInclusive ? x <= right : x < right);
		}
	}

	class ConstraintPrimitive {
		public string constraintId { get; set; }
		public int subProblemIndex { get; set; }
		public string ConstraintType;
		public double Location { get; set; }
		public double? settlementY { get; set; }
		public double springConstant { get; set; }

		public override string ToString() {
			return $"[Reaction: {ConstraintType}, {Location}, {settlementY}, tag: {constraintId}]";
		}
	}

	struct constraint_results {
		public int subProblemIndex { get; set; }
		public design.loads.LoadModel forceResult { get; set; }
		public design.loads.LoadModel forceXResult { get; set; }
		public design.loads.LoadModel momentResult { get; set; }
		public ixtaro.numerics.value_with_units displacementY { get; set; }
	}
}
