using ixtaro.numerics;

namespace frame.model.solver {
    /// <summary> The solved end displacements of a beam in its local coordinates, with its stiffness matrix. </summary>
    internal struct beam_deflection {
        public NumericValue[][] stiffnessMatrix { get; set; }
        public NumericValue[] localNodeDisplacements { get; set; }
    }
}
