using ixtaro.numerics;
using ixtaro.frame.model;
using frame.model.solver;

namespace ixtaro.frame.solver {
    internal partial class solver {
        /// <summary> The global stiffness matrix: each beam's rotated stiffness (with its end springs) added at its nodes' degrees of freedom. </summary>
        private static NumericValue[][] buildStiffnessMatrix(in frame_input model, in beam_solver_internal_state[] state) {
            // The matrix is square, with one row and one column per degree of freedom from
            // dof(model).
            int dCount = dof(in model);
            var stiffnessMatrix = Matrix.createMatrix(dCount, dCount);
            // state[i] must belong to model.beams[i], so state needs at least as many entries as
            // there are beams.
            for (int i = 0; i < model.beams.Length; i++) {
                addStiffnessOfBeam(in model.beams[i], in state[i], ref stiffnessMatrix);
            }
            return stiffnessMatrix;
        }
    }
}
