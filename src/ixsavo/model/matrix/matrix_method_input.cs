/*
 * Carries the raw inputs for a matrix-method beam solve: the beam length, optional EIA triples,
 * constraints and loads.
 */
#nullable enable

using ixsavo.model.solver;

namespace ixsavo.model.matrix
{
    using EIA = System.ValueTuple<double, double, double>;
    internal struct matrix_method_input
    {
        public double beamLength { get; set; }
        public EIA[]? EIA { get; set; }
        public ConstraintPrimitive[]? rawConstraints { get; set; }
        public LoadPrimitive[]? rawLoads { get; set; }
    }
}
