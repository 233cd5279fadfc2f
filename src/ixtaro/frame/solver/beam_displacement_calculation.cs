/*
 * Finds a single beam's displacement along its local axis, from 0 to its length, as sums of
 * degree-five piecewise polynomials. totalDx and totalDy gather pieces from each load's calculator
 * and add one more piece built from the solved local end values in beam_deflection, which are read
 * by index. localDisplacement builds both lists and evaluates them at a point through eval.
 * calculateDisplacement repeats that for every sample position.
 */
using System;
using ixtaro.numerics;
using ixsavo.model.equations;
using ixtaro.frame.model;
using frame.model.solver;
using jalrofen.util.collections;

namespace ixtaro.frame.solver;

internal static class beam_displacement_calculation
{
    /// <summary>
    /// Maps local axial dx and transverse dy back to global axes using the inverse of the transform
    /// from createRotationMatrix: global X = cos·dx − sin·dy and global Y = sin·dx + cos·dy.
    /// </summary>
    private static (NumericValue, NumericValue) globalDisplacement(
        in beam_input beam,
        in FrameLoad[] beamLoads,
        in beam_computed computed,
        in beam_deflection results,
        in NumericValue x)
    {
        var disp = localDisplacement(beam, in beamLoads, computed, results, x);
        return (
            -disp.Y * computed.sinus + disp.X * computed.cosinus,
            disp.Y * computed.cosinus + disp.X * computed.sinus);
    }

    /// <summary>
    /// Both returned vectors have the length of X, and entry i of each belongs to X[i].
    /// </summary>
    public static (NumericVector x, NumericVector y) calculateDisplacement(
        in beam_input beam,
        in FrameLoad[] beamLoads,
        in beam_computed computed,
        in beam_deflection results,
        in NumericVector X)
    {
        var n = X.Length;
        var resX = NumericVector.ofSize(n);
        var resY = NumericVector.ofSize(n);

        for (var i = 0; i < n; i++)
        {
            var disp = localDisplacement(beam, in beamLoads, computed, results, X[i]);
            resX[i] = disp.X;
            resY[i] = disp.Y;
        }

        return (resX, resY);
    }

    /// <summary>
    /// Each load adds however many steps its calculator returns for the span from 0 to the length.
    /// A load type not matched here throws ArgumentOutOfRangeException. The end-value interpolation
    /// from beam_dx is appended last.
    /// </summary>
    public static step_polynomial[] totalDx(
        beam_input beam, in FrameLoad[] beamLoads, beam_computed computed, beam_deflection results)
    {
        var _left = NumericsExtensions.pure(0);
        var _right = computed.length;

        var steps = beamLoads
            .flatMap(r =>
                r switch
                {
                    beam_force_load force => force_load_calculation.dx(beam, computed, force, _left, _right),
                    beam_moment_load moment => moment_load_calculation.dx(beam, computed, moment, _left, _right),
                    beam_distributed_load distributed =>
                        distributed_load_calculation.dx(beam, computed, distributed, _left, _right),
                    _ => throw new ArgumentOutOfRangeException(nameof(r))
                });

        var nodes = new[]
        {
            beam_dx(computed.length, results)
        };

        return steps.concat(nodes).toArray();
    }

    /// <summary>
    /// Built the same way as totalDx for the transverse direction, with beam_dy supplying the
    /// end-value shape.
    /// </summary>
    public static step_polynomial[] totalDy(
        beam_input beam, in FrameLoad[] beamLoads, beam_computed computed, beam_deflection results)
    {
        var _left = NumericsExtensions.pure(0);
        var _right = computed.length;

        var steps = beamLoads
            .flatMap(r =>
                r switch
                {
                    beam_force_load force => force_load_calculation.dy(beam, computed, force, _left, _right),
                    beam_moment_load moment => moment_load_calculation.dy(beam, computed, moment, _left, _right),
                    beam_distributed_load distributed =>
                        distributed_load_calculation.dy(beam, computed, distributed, _left, _right),
                    _ => throw new ArgumentOutOfRangeException(nameof(r))
                });

        var nodes = new[]
        {
            beam_dy(in beam, computed.length, results)
        };

        return steps.concat(nodes).toArray();
    }

    private static NumericVector localDisplacement(
        beam_input beam,
        in FrameLoad[] beamLoads,
        beam_computed computed,
        beam_deflection results,
        NumericValue x)
    {
        // Both lists are rebuilt on every call, so each sampled point reassembles the pieces from
        // all loads.
        var dx = totalDx(beam, in beamLoads, computed, results);
        var dy = totalDy(beam, in beamLoads, computed, results);

        var ddx = eval(x, dx);
        var ddy = eval(x, dy);

        return (ddx, ddy);
    }

    /// <summary>
    /// Local index 0 is the start node's axial displacement and index 3 the end node's, joined
    /// linearly. For start 0.001, end 0.004 and length 3, the slope is 0.001, giving 0.0025 at x =
    /// 1.5.
    /// </summary>
    public static step_polynomial beam_dx(in NumericValue length, in beam_deflection results)
    {
        var start = results.localNodeDisplacements[0];
        var end = results.localNodeDisplacements[3];

        return new step_polynomial
        {
            left = NumericsExtensions.pure(0),
            right = length,
            rightInclusive = true,
            coefficients = new[]
            {
                start, (end - start) / length,
                NumericsExtensions.pure(0), NumericsExtensions.pure(0), NumericsExtensions.pure(0),
                NumericsExtensions.pure(0)
            }
        };
    }

    public static step_polynomial beam_dy(in beam_input beam, in NumericValue L, in beam_deflection results)
    {
        // If the shear modulus or the shear area is null, the whole expression is null and the
        // coefficient becomes zero, so the end slopes get no shear adjustment.
        var shearCoefficient = 1 / beam.modulusG / beam.shearArea ?? 0;

        var D1 = results.localNodeDisplacements[0 + 1];
        var D2 = results.localNodeDisplacements[3 + 1];
        // Local end forces, recomputed as stiffness times local displacements. Entries 1 and 4 are
        // the transverse forces at the two ends.
        var RD = Matrix.toVector(
            Matrix.mul(results.stiffnessMatrix,
                Matrix.toMatrix(results.localNodeDisplacements)
            )
        );

        // The nodal rotations at indices 2 and 5 are each shifted by the transverse end force
        // times the shear coefficient.
        var d1_R = results.localNodeDisplacements[2] + RD[1] * shearCoefficient;
        var d2_R = results.localNodeDisplacements[5] - RD[4] * shearCoefficient;

        var L2 = L * L;

        // With a hinge at the end node only, the curve still meets D1, D2 and slope −d1_R at 0.
        // Setting k = (D2−D1)/L + d1_R, c2 = 3k/(2L) and c3 = −k/(2L²) make 2c2 + 6c3·L vanish at
        // x = L.
        if (!beam.hinge0 && beam.hinge1)
        {
            return new step_polynomial
            {
                left = NumericsExtensions.pure(0), right = L, rightInclusive = true,
                coefficients = new[]
                {
                    D1, -d1_R,
                    3 * ((D2 - D1) / L + d1_R) / L / 2,
                    -((D2 - D1) / L + d1_R) / L2 / 2,
                    NumericsExtensions.pure(0), NumericsExtensions.pure(0),
                }
            };
        }

        // With a hinge at the start node only, c2 = 0 gives zero curvature at x = 0, and the curve
        // still reaches D2 with slope −d2_R at L.
        if (beam.hinge0 && !beam.hinge1)
        {
            return new step_polynomial
            {
                left = NumericsExtensions.pure(0), right = L, rightInclusive = true,
                coefficients = new[]
                {
                    D1, -1.5 * (D1 - D2) / L + 0.5 * d2_R,
                    0,
                    ((D1 - D2) / L - d2_R) / L2 / 2,
                    NumericsExtensions.pure(0), NumericsExtensions.pure(0),
                }
            };
        }

        // With hinges at both ends no rotation is used, and the shape is the straight line from D1
        // to D2.
        if (beam.hinge0 && beam.hinge1)
        {
            return new step_polynomial
            {
                left = NumericsExtensions.pure(0), right = L, rightInclusive = true,
                coefficients = new[]
                {
                    D1, (D2 - D1) / L, NumericsExtensions.pure(0), NumericsExtensions.pure(0),
                    NumericsExtensions.pure(0), NumericsExtensions.pure(0),
                }
            };
        }

        // Without hinges, the cubic satisfies y(0) = D1, y'(0) = −d1_R, y(L) = D2 and y'(L) =
        // −d2_R. For example, D1 = D2 = 0, d1_R = 0.01, d2_R = −0.01 and L = 2 give c2 = 0.005 and
        // c3 = 0, so y(2) = −0.02 + 0.02 = 0.
        return new step_polynomial
        {
            left = NumericsExtensions.pure(0), right = L, rightInclusive = true,
            coefficients = new[]
            {
                D1, -d1_R,
                ((3 * D2 - 3 * D1) / L + 2 * d1_R + d2_R) / L,
                ((2 * D1 - 2 * D2) / L - d1_R - d2_R) / L2,
                NumericsExtensions.pure(0), NumericsExtensions.pure(0),
            }
        };
    }

    /// <summary>
    /// A piece counts when left ≤ x &lt; right, or when x equals right and rightInclusive is set.
    /// All counted pieces are added, so each load's share superposes on the end-value term.
    /// </summary>
    private static NumericValue eval(NumericValue x, step_polynomial[] equations)
    {
        return ((NumericVector)equations
                .filter(a => a.left.value <= x.value &&
                             (x.value < a.right.value || (a.rightInclusive && x.value <= a.right.value)))
                .toArray()
                .map(eqs => eqs.coefficients)
                .map(coeffs => bgb(coeffs, x))
                .toArray())
            .sum();
    }

    /// <summary>
    /// Horner evaluation of the degree-five polynomial, with coefficients ordered from the constant
    /// term upward. It asserts that exactly six coefficients are given.
    /// </summary>
    internal static NumericValue bgb(NumericVector coefficients, NumericValue _x)
    {
        jalrofen.system.Conditions.assert
            .equals(6, coefficients.Length,
                        "Expected {0} but found {1}{2}", code: "ce-ea-115");

        var beta = coefficients[0];
        var gamma = coefficients[1];
        var b = coefficients[2];
        var g = coefficients[3];
        var d = coefficients[4];
        var e = coefficients[5];

        // y = beta + gamma * x + b * x^2 + g * x^3 + d * x^4 + e * x^5;
        return beta + _x * (gamma + _x * (b + _x * (g + _x * (d + _x * e))));
    }
}
