using ixtaro.numerics;
using frame.model.solver;

namespace ixtaro.frame.solver {
    internal static partial class stiffness_matrix {
        /// <summary>
        /// Sets up a beam for the solver: its rotation, stiffness and spring matrices, and the fixed-end forces
        /// of its loads and of the settlements of its end nodes, in local coordinates.
        /// </summary>
        public static beam_solver_internal_state initialize(in beam_input beam, in beam_type type, in beam_computed computed) {
            // The stiffness matrix is built first because the settlement forces below are derived
            // from it.
            var stiffnessMatrix = createStiffnessMatrix(in beam, in computed);
            var appliedLoads = NumericVector.ofValues(beam_solver_calculation.calculateAppliedLoads(in beam, type.loads, in computed));
            var settlementLoads = NumericVector.ofValues(beam_solver_calculation.settlementContribution(type.node0, type.node1, in stiffnessMatrix));
            // Both load vectors must have the same length, because vector + asserts equal lengths.
            // displacementForces starts as a fresh six-entry array, one entry per local degree of
            // freedom.
            return new beam_solver_internal_state {
                rotationMatrix = beam_solver_calculation.createRotationMatrix(computed.sinus, computed.cosinus),
                stiffnessMatrix = stiffnessMatrix,
                springMatrix = createSpringMatrix(in beam, type.isLast),
                localAppliedLoads = (appliedLoads + settlementLoads).values,
                displacementForces = NumericVector.ofSize(6).values
            };
        }
    }
}
