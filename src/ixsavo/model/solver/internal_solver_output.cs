using jalrofen.system;
using jalrofen.util.collections;
using ixtaro.numerics;

namespace ixsavo.model.solver {
	struct column_beam_node_results {
		public NumericValue fx { get; set; }
		public NumericValue fy { get; set; }
		public NumericValue mz { get; set; }
		public NumericValue[] displacements { get; set; }
	}

	struct internal_solver_output {
		public equation_source[] subProblems { get; set; }

		/// <summary>
		/// Map of (support loadId name, subProblem index, position) to column beam load parameters at that location.
		/// </summary>
		public (string loadId,int subProblemIndex,double Lo,column_beam_node_results)[] supportReactionsV2 { get; set; }
		public bool solverFailure { get; set; }
		public bool fatalError { get; set; }
		/// <summary>
		/// These flags are nullable, so null stays distinct from false. Readers must handle all
		/// three states.
		/// </summary>
		public bool? displayAddOneSupport { get; set; }
		public bool? displayAddMoreSupports { get; set; }
		public bool? forceSanityCheckFailure { get; set; }
		public bool? momentSanityCheckFailure { get; set; }
	}
}
