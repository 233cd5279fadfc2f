/*
 * Builds one beam's geometry, its 6×6 local-to-global transform and its summed load vector for the
 * frame solver. After solving, it turns the global displacement vector into the beam's local end
 * displacements and end forces. calculateResultingVectors relies on a state that already holds the
 * rotation and stiffness matrices. The beam_deflection it returns is what the displacement
 * calculation reads.
 */
using System.Diagnostics.Contracts;
using ixtaro.frame.model;
using ixtaro.numerics;
using frame.model.solver;
using jalrofen.system;

namespace ixtaro.frame.solver;

internal static class beam_solver_calculation
{
    [Pure]
    public static beam_computed computeProperties(in node node0, in node node1)
    {
        // Example: nodes at (0,0) and (3,4) give length 5, cosinus 0.6 and sinus 0.8.
        var dx = node1.x.approx() - node0.x.approx();
        var dy = node1.y.approx() - node0.y.approx();
        var length = NumericValue.sqrt(dx * dx + dy * dy);
        return new beam_computed
        {
            length = length, cosinus = dx / length, sinus = dy / length
        };
    }

    [Pure]
    public static NumericValue[][] createRotationMatrix(in NumericValue sinus, in NumericValue cosinus)
    {
        // Two identical 2D rotation blocks act on each node's x and y entries (indices 0–1 and
        // 3–4). The rotational entries 2 and 5 map onto themselves.
        const int size = 6;
        var result = Matrix.createMatrix(size, size);

        result[0][0] = cosinus;
        result[0][1] = sinus;
        result[1][0] = -sinus;
        result[1][1] = cosinus;
        result[2][2] = 1;
        result[3][3] = cosinus;
        result[3][4] = sinus;
        result[4][3] = -sinus;
        result[4][4] = cosinus;
        result[5][5] = 1;

        return result;
    }

    [Pure]
    public static NumericValue[] calculateAppliedLoads(in beam_input beam, FrameLoad[] beamLoads, in beam_computed computed)
    {
        var values = NumericVector.ofSize(6);
        // Each load supplies six components that are added element-wise. The switch has no default
        // arm, so any other load type throws SwitchExpressionException.
        foreach (var load in beamLoads)
        {
            // @formatter:off
            var result = load switch
            {
                beam_force_load force       => force_load_calculation.calculateAppliedLoads(in beam, in computed, in force),
                beam_moment_load moment     => moment_load_calculation.calculateAppliedLoads(in beam, in computed, in moment),
                beam_distributed_load dist  => distributed_load_calculation.calculateAppliedLoads(in beam, in computed, in dist)
            };
            // @formatter:on
            values += NumericVector.ofValues(result);
        }

        return values.values;
    }

    public static beam_deflection calculateResultingVectors(
        in beam_input beam,
        ref beam_solver_internal_state state,
        in NumericValue[] nodeDisplacements)
    {
        var globalNodeDisplacements = readNodeDisplacements(nodeDisplacements, beam.node0, beam.node1);

        // The global end displacements are rotated into local axes and multiplied by the local
        // stiffness to give end forces. Those forces are written back through the ref state.
        var R = state.rotationMatrix;
        var globalNodeDisplacements_matrix = Matrix.toMatrix(globalNodeDisplacements);
        var localNodeDisplacements_R = Matrix.mul(R, globalNodeDisplacements_matrix);
        var localNodeDisplacements = Matrix.toVector(localNodeDisplacements_R);


        // result = K * localNodeDisplacements
        var K = state.stiffnessMatrix;
        var localNodeDisplacements_matrix = Matrix.toMatrix(localNodeDisplacements);
        var result_matrix = Matrix.mul(K, localNodeDisplacements_matrix);
        var result = Matrix.toVector(result_matrix);
        state = state with
        {
            displacementForces = result
        };


        return new beam_deflection()
        {
            stiffnessMatrix = state.stiffnessMatrix,
            localNodeDisplacements = localNodeDisplacements
        };
    }

    [Pure]
    private static NumericValue[] readNodeDisplacements(in NumericValue[] displacements, in int node0, in int node1)
    {
        // Each node owns three consecutive entries starting at 3 × its index, so node 2 reads
        // entries 6, 7 and 8.
        return new NumericValue[]
        {
            displacements[3 * node0],
            displacements[3 * node0 + 1],
            displacements[3 * node0 + 2],

            displacements[3 * node1],
            displacements[3 * node1 + 1],
            displacements[3 * node1 + 2]
        };
    }

    [Pure]
    public static NumericValue[] settlementContribution(in node node0, in node node1,
                                                        in NumericValue[][] stiffnessMatrix)
    {
        // Prescribed settlements, with missing ones and both rotations taken as zero, are
        // multiplied by the stiffness matrix to give the forces that settlement alone induces.
        var dis = new NumericValue[]
        {
            node0.settlementX ?? NumericsExtensions.pure(0),
            node0.settlementY ?? NumericsExtensions.pure(0),
            NumericsExtensions.pure(0),

            node1.settlementX ?? NumericsExtensions.pure(0),
            node1.settlementY ?? NumericsExtensions.pure(0),
            NumericsExtensions.pure(0),
        };

        var displacementMatrix = Matrix.toMatrix(dis);

        var resultMatrix = Matrix.mul(stiffnessMatrix, displacementMatrix);
        return Matrix.toVector(resultMatrix);
    }
}
