using ixsavo.model.equations;

namespace ixsavo.model.solver {
	/// <summary>
	/// A span of the beam between two supports (or a free end) with its stiffness and the equations of its results.
	/// </summary>
	struct equation_source {
		public double left { get; set; }
		public double right { get; set; }
		public double E { get; set; }
		public double I { get; set; }
		public double L { get; set; }
		public bool isLast { get; set; }
		public bool isCantilever { get; set; }
		public coefficient_equations[] eqs { get; set; }
	}
}
