using ixtaro.numerics;

namespace frame.model.solver {
    /// <summary>
    /// The matrices of one beam in the solver: rotation (global to local), local stiffness and end springs,
    /// the local fixed-end forces of its loads and, after the solve, the end forces of its displacements.
    /// </summary>
    internal struct beam_solver_internal_state {
        public NumericValue[][] rotationMatrix { get; set; }
        public NumericValue[][] stiffnessMatrix { get; set; }
        public NumericValue[][] springMatrix { get; set; }
        public NumericValue[] localAppliedLoads { get; set; }
        public NumericValue[] displacementForces { get; set; }
    }
}
