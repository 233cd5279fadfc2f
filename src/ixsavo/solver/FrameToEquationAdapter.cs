namespace ixsavo.solver;

using System.Collections.Generic;
using jalrofen.util.collections;
using ixsavo.equations;
using ixsavo.model.equations;
using ixsavo.model.solver;
using ixtaro.frame.model;
using ixtaro.numerics;

/// <summary>
/// Turns the frame solution of a beam (one frame beam per span) into the equations of each span:
/// the end forces at the span's left support and the span's own loads give force and moment
/// (as LegacyEquations, from the left); their integrals give theta and delta, whose constants come
/// from the solved support displacements.
/// </summary>
internal static class FrameToEquationAdapter
{
    /// <summary>
    /// Partition i uses the end forces of beam i at its first end and nodes i and i+1, so
    /// solution.nodes must hold one more entry than partitions.
    /// </summary>
    public static coefficient_equations[][] getEquations(sub_problem_input[] partitions, frame_solution solution)
    {
        return partitions.map((p, index) => getEquations(p, solution.beams[index].a, solution.nodes[index], solution.nodes[index + 1])).toArray();
    }

    private static coefficient_equations[] getEquations(sub_problem_input p, frame.model.solver.node_reaction_results endForces, frame.model.solver.node_solution node0, frame.model.solver.node_solution node1)
    {
        var zero = NumericsExtensions.pure(0);
        NumericValue left = p.left;
        NumericValue right = p.right;
        NumericValue L = p.L;
        NumericValue E = p.E;
        NumericValue I = p.I;
        var EI = E * I;
        var EA = E * p.A;

        // Index 1 is the displacement paired with settlementY. A missing settlement counts as 0,
        // so both the start deflection and the target deflection include support settlement.
        var v0 = node0.displacements[1] + (p.leftConstraint.settlementY ?? 0);
        var v1 = node1.displacements[1] + (p.rightConstraint.settlementY ?? 0);
        var u0 = node0.displacements[0];

        var fx = endForces.fx;
        var fy = endForces.fy;
        var mz = endForces.mz;

        // the span's left end: its end forces act as loads at the left support, the support displacement is the start
        var endEquation = new coefficient_equations
        {
            left = left,
            right = right,
            forceCoefficients = CoefficientEquationsUtils.fromCoefficients(fy, zero, zero, zero, zero, zero),
            forceXCoefficients = CoefficientEquationsUtils.fromCoefficients(fx, zero, zero, zero, zero, zero),
            momentCoefficients = CoefficientEquationsUtils.toAbsoluteFrame(CoefficientEquationsUtils.fromCoefficients(mz, fy, zero, zero, zero, zero), left),
            thetaCoefficients = CoefficientEquationsUtils.toAbsoluteFrame(CoefficientEquationsUtils.fromCoefficients(zero, mz / EI, fy / 2 / EI, zero, zero, zero), left),
            deltaCoefficients = CoefficientEquationsUtils.toAbsoluteFrame(CoefficientEquationsUtils.fromCoefficients(v0, zero, mz / 2 / EI, fy / 6 / EI, zero, zero), left),
            deltaXCoefficients = CoefficientEquationsUtils.toAbsoluteFrame(CoefficientEquationsUtils.fromCoefficients(u0, -fx / EA, zero, zero, zero, zero), left)
        };

        var result = new List<coefficient_equations> { endEquation };
        // Running deflection at the right end, before any left-end rotation is added. Each load
        // adds its own contribution below.
        var deltaAtRight = CoefficientEquationsUtils.evaluateAt(endEquation.deltaCoefficients, right);

        foreach (var load in p.loads ?? new LoadPrimitive[0])
        {
            var pieces = LegacyEquations.getEquations(left, right, E, I, new[] { load });
            // A load that produces no pieces adds nothing and must be skipped, because the last
            // piece is read below.
            if (pieces.Length == 0) continue;

            // axial displacement: EA u' = -forceX, continuous from the left end of the span
            var carry = zero;
            for (var i = 0; i < pieces.Length; i++)
            {
                var piece = pieces[i];
                var integral = antiderivative(piece.forceXCoefficients);
                var startValue = CoefficientEquationsUtils.evaluateAt(integral, piece.left);
                // Each piece starts at the previous piece's right-end value: at piece.left the
                // expression equals carry. A piece without forceX coefficients keeps the carried
                // value. This replaces any deltaX that LegacyEquations produced.
                piece.deltaXCoefficients = integral == null ? CoefficientEquationsUtils.fromCoefficients(carry, zero, zero, zero, zero, zero) : CoefficientEquationsUtils.fromCoefficients(carry + startValue / EA, zero, zero, zero, zero, zero) - integral / EA;
                carry = CoefficientEquationsUtils.evaluateAt(piece.deltaXCoefficients, piece.right);
                pieces[i] = piece;
            }

            deltaAtRight += CoefficientEquationsUtils.evaluateAt(pieces[pieces.Length - 1].deltaCoefficients, right);
            result.AddRange(pieces);
        }

        // the rotation at the left end that brings the span onto its right support
        var slope = (v1 - deltaAtRight) / L;
        // For example, v1 = 0, deltaAtRight = -0.012 and L = 6 give slope 0.002, which adds 0.012
        // at the right end and closes the gap. L must be nonzero.
        result.Add(new coefficient_equations
        {
            left = left,
            right = right,
            thetaCoefficients = CoefficientEquationsUtils.fromCoefficients(slope, zero, zero, zero, zero, zero),
            deltaCoefficients = CoefficientEquationsUtils.toAbsoluteFrame(CoefficientEquationsUtils.fromCoefficients(zero, slope, zero, zero, zero, zero), left)
        });

        return result.ToArray();
    }

    /// <summary>
    /// Integrates term by term with a zero constant. Coefficient k moves to k+1 and is divided by
    /// k+1, so 3 + 4x becomes 3x + 2x². Only input terms 0 to 4 fit the six slots. A null input
    /// gives a null output.
    /// </summary>
    private static NumericVector? antiderivative(NumericVector? coefficients)
    {
        if (coefficients == null) return null;
        var result = NumericVector.ofSize(6);
        for (var k = 0; k < 5; k++)
        {
            result[k + 1] = coefficients[k] / (k + 1);
        }
        return result;
    }
}
