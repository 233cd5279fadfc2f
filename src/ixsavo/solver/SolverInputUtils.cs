using ixsavo.model.matrix;
using ixsavo.model.solver;
using jalrofen.util.collections;
using System;
using System.Collections.Generic;
using System.Linq;

using static jalrofen.util.collections.SystemCollectionsExtensions;

namespace ixsavo.solver
{
    internal class SolverInputUtils
    {
        /// <summary>
        /// Converts high-level user intent into the fully-specified
        /// matrix method input: sorted constraints with floating boundary ends,
        /// concatenated loads, and expanded EI array.
        /// </summary>
        internal static matrix_method_input generateMatrixMethodInput(solver_input solverInput)
        {
            // Copy & ensure that the constraint list is sorted & fully concrete.
            List<ConstraintPrimitive> tmpConstraints = Partitioner.sortConstraints(solverInput.constraints);
            // Ensures constraints at 0 and at beamLength, as createSubProblems asserts.
            Partitioner.prependAndAppendFloatingConstraints(tmpConstraints, solverInput.beamLength);
            ConstraintPrimitive[] sortedConstraints = tmpConstraints.toArray();

            // A null maybeComputed counts as no extra loads.
            LoadPrimitive[] AllLoads = solverInput.loads.concat(solverInput.maybeComputed ?? Array.Empty<LoadPrimitive>()).toArray();

            return new matrix_method_input
            {
                rawConstraints = sortedConstraints,
                rawLoads = AllLoads,
                EIA = solverInput.EIA ?? createEIArray(solverInput.E, solverInput.I, solverInput.A, sortedConstraints.Length),
                beamLength = solverInput.beamLength,
            };
        }

        private static (double E, double I, double A)[] createEIArray(double E, double I, double A, int constraintCount)
        {
            // Math.Max keeps the length at 0 when there are no constraints.
            var eiA = new (double E, double I, double A)[Math.Max(constraintCount - 1, 0)];
            return eiA.map(a => (E, I, A)).toArray();
        }
    }
}
