/*
 * Carries the solver's equations grouped by source, the same partitions flattened, and whether to
 * display results.
 */
using jalrofen.system;
using jalrofen.util.collections;

namespace ixsavo.model.solver {
	struct beam_analysis_output {
		public (equation_source source, equations.EquationPartition[] equations)[] equations { get; set; }
		public equations.EquationPartition[] flattenedEquations { get; set; }
		public bool displayResults { get; set; }
	}
}
