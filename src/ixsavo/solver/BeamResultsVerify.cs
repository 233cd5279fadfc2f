/*
 * Checks whether a solved beam's reactions balance its applied loads. The input loads and the
 * solution reactions are each evaluated at the beam's right end, and the force and moment of each
 * side are compared. A quantity is flagged when the two sides do not cancel within a tolerance.
 * LegacyReactionService adds up closed-form shear, moment, rotation and deflection terms for each
 * load, with no EI factor. Point forces, point moments and linearly varying distributed loads each
 * have their own formula. evaluateShapeFunction derives the same quantities for one element from
 * four nodal displacements and EI, and is separate from the equilibrium path.
 */
using ixtaro.numerics;
using ixsavo.model.plots;
using ixsavo.model.solver;
using System;
using System.Collections.Generic;

namespace ixsavo.solver
{
    internal static class BeamResultsVerify
    {
        /// <summary>
        /// The absolute residual |a + b| is divided by the mean of |a| and |b|, and the result must
        /// stay below this ratio.
        /// </summary>
        private const double EQUILIBRIUM_RATIO_THRESHOLD = 1e-6;

        /// <summary>
        /// Each returned flag is true when that quantity does not balance. At x = beamLength every
        /// load at or before the end contributes, so Force is the total load and Moment is the
        /// total moment about the right end.
        /// </summary>
        public static (bool forceAnomaly, bool momentAnomaly) checkEquilibriums(double beamLength, LoadPrimitive[] inputLoads, LoadPrimitive[] solutionReactions)
        {
            LegacyReactionService service = new LegacyReactionService();
            double xEnd = beamLength;

            SinglePlotValue inputRef = service.evaluate(xEnd, inputLoads);
            SinglePlotValue solutionRef = service.evaluate(xEnd, solutionReactions);

            bool forceOff = !isInEquilibrium(inputRef.Force, solutionRef.Force);
            bool momentOff = !isInEquilibrium(inputRef.Moment, solutionRef.Moment);

            return (forceOff, momentOff);
        }

        /// <summary>
        /// Balance means a and b cancel, not that they are equal. The checks run in order: an exact
        /// zero sum, then an absolute test when one side is zero, then the relative test. Example:
        /// a = 100 and b = -99.99995 give a sum of 5e-5 and a reference of 99.999975. The ratio is
        /// about 5e-7, which is below 1e-6, so the pair counts as balanced.
        /// </summary>
        private static bool isInEquilibrium(NumericValue a, NumericValue b)
        {
            NumericValue sum = a + b;
            if (sum.isZero())
            {
                return true;
            }

            // With one side zero, the relative error is always |sum| / (0.5·|sum|) = 2, however
            // small the residual. A tiny absolute residual is therefore accepted here instead.
            if (a.isZero() || b.isZero())
            {
                if (Math.Abs(sum.cleanValue()) < 1e-8)
                {
                    return true;
                }
            }

            double reference = 0.5 * (Math.Abs(a.cleanValue()) + Math.Abs(b.cleanValue()));
            // Guards the division below when both magnitudes read as zero.
            if (reference == 0d)
            {
                return true;
            }

            double relativeError = Math.Abs(sum.cleanValue()) / reference;
            return relativeError < EQUILIBRIUM_RATIO_THRESHOLD;
        }
    }

    /// <summary>
    /// Legacy reaction evaluation used for equilibrium checking.
    /// </summary>
    internal class LegacyReactionService
    {
        public SinglePlotValue evaluate(double x, IEnumerable<LoadPrimitive> reactions)
        {
            // x becomes a one-element vector, so each component of a load's result holds exactly
            // one entry, read through Single.
            var x_vector = NumericVector.approx(x);
            SinglePlotValue res = new SinglePlotValue();
            foreach (var R in reactions)
            {
                var loadVec = toSinglePlotValue(evaluate(x_vector, R));
                res.Delta += loadVec.Delta;
                res.Force += loadVec.Force;
                res.ForceX += loadVec.ForceX;
                res.Moment += loadVec.Moment;
                res.Theta += loadVec.Theta;
            }
            return res;
        }

        private shear_moment_deflection_plots evaluate(NumericVector x, LoadPrimitive r)
        {
            // Load kinds are matched by exact string. Any other loadType reaches the assertion.
            switch (r.loadType)
            {
                case "force":
                    // Value is the vertical component and ValueX the horizontal one. A value the
                    // numeric type reports as zero is replaced by a plain approximate 0.0 before
                    // evaluation.
                    return evaluateForce(x, r.Position.approx(), (clearOutZeroes(r.ValueX), clearOutZeroes(r.Value)));
                case "moment":
                    return evaluateMoment(x, r.Position.approx(), clearOutZeroes(r.Value));
                case "distributed":
                    return evaluateDistributedForce(x, r.Position.approx(), (clearOutZeroes(r.ValueX), clearOutZeroes(r.Value)), r.PositionB.approx(), (clearOutZeroes(r.ValueBX), clearOutZeroes(r.ValueB)));
                default:
                    return jalrofen.system.Conditions.assert.thisNeverReturns<shear_moment_deflection_plots>("This never happens, seriously.");
            }
        }

        /// <summary>
        /// A component left null by a load type becomes zero; for example, a point moment has no
        /// Forces. ForceX is not copied.
        /// </summary>
        private static SinglePlotValue toSinglePlotValue(shear_moment_deflection_plots src)
        {
            return new SinglePlotValue
            {
                Force = src.Forces?.Single ?? 0.pure(),
                Moment = src.Moments?.Single ?? 0.pure(),
                Theta = src.Thetas?.Single ?? 0.pure(),
                Delta = src.Deltas?.Single ?? 0.pure(),
            };
        }

        private static NumericValue clearOutZeroes(NumericValue src)
        {
            return src.isZero() ? 0.0.approx() : src;
        }

        /// <summary>
        /// For a point force P at a, shear is the step of P over x − a, and moment is (x − a) times
        /// that step. Rotation multiplies the moment by (x − a)/2, and deflection multiplies the
        /// rotation by (x − a)/3. Example: P = 10, a = 2, x = 5 gives shear 10, moment 30, rotation
        /// 45 and deflection 45.
        /// </summary>
        private static shear_moment_deflection_plots evaluateForce(NumericVector x, NumericValue Position, (NumericValue x, NumericValue y) value)
        {
            NumericVector xDelta = x - Position;
            NumericVector forcesX = NumericVector.stepGreaterThanOrEqualToZero(value.Item1, xDelta);
            NumericVector forces = NumericVector.stepGreaterThanOrEqualToZero(value.Item2, xDelta);
            NumericVector moments = xDelta * forces;
            NumericVector thetas = NumericVector.prod(NumericValue.pure(1.0 / 2.0), xDelta, moments);
            NumericVector deltas = NumericVector.prod(NumericValue.pure(1.0 / 3.0), xDelta, thetas);

            shear_moment_deflection_plots res = new shear_moment_deflection_plots
            {
                Forces = forces,
                ForcesX = forcesX,
                Moments = moments,
                Thetas = thetas,
                Deltas = deltas
            };
            return res;
        }

        private static shear_moment_deflection_plots evaluateMoment(NumericVector x, NumericValue Position, NumericValue Value)
        {
            NumericVector xDelta = x - Position;
            // The applied moment enters with its sign flipped. Rotation is moment × (x − a), and
            // deflection is rotation × (x − a)/2.
            NumericVector moments = NumericVector.stepGreaterThanOrEqualToZero(-Value, xDelta);
            NumericVector thetas = moments * xDelta;
            NumericVector deltas = NumericVector.prod(NumericValue.pure(1.0 / 2.0), xDelta, thetas);

            shear_moment_deflection_plots res = new shear_moment_deflection_plots
            {
                Forces = null,
                Moments = moments,
                Thetas = thetas,
                Deltas = deltas
            };
            return res;
        }

        public static shear_moment_deflection_plots evaluateDistributedForce(NumericVector x, NumericValue Position, (NumericValue x, NumericValue y) valueA, NumericValue PositionB, (NumericValue x, NumericValue y) valueB)
        {
            NumericVector xOriginal = x;
            // A load of zero length returns the type's default value, which also avoids dividing
            // by the zero length below.
            if (NumericValue.areEqual(Position, PositionB))
            {
                return default(shear_moment_deflection_plots);
            }

            // Clamping keeps xLocal at 0 before the load starts and at the full length past its
            // end. The load-only polynomials therefore stop growing beyond b.
            x = x.Clamp(Position, PositionB);
            NumericVector xLocal = x - Position;
            NumericValue qxA = valueA.x;
            NumericValue qxB = valueB.x;
            NumericValue qyA = valueA.y;
            NumericValue qyB = valueB.y;
            // The intensity along the load is qA + 2·a·s, so a is half the slope. qy = a·s² + qA·s
            // is then the accumulated shear, and vy, theta and delta are its successive integrals
            // with factors 1/3 and 1/2, 1/12 and 1/6, and 1/60 and 1/24.
            NumericValue aX = (qxB - qxA) / (PositionB - Position) / 2.pure();
            NumericValue aY = (qyB - qyA) / (PositionB - Position) / 2.pure();
            NumericVector x2 = xLocal * xLocal;
            NumericVector x3 = x2 * xLocal;
            NumericVector x4 = x2 * x2;
            NumericVector qx = NumericVector.sumOfProducts(aX, x2, qxA, xLocal, 0.pure());
            NumericVector qy = NumericVector.sumOfProducts(aY, x2, qyA, xLocal, 0.pure());
            NumericVector vy = NumericVector.sumOfProducts(aY / 3.pure(), x3, qyA / 2.pure(), x2, 0.pure());
            NumericVector theta = NumericVector.sumOfProducts(aY / 12.pure(), x4, qyA / 6.pure(), x3, 0.pure());
            NumericVector delta = NumericVector.sumOfProducts(aY / 60.pure(), x3 * x2, qyA / 24.pure(), x4, 0.pure());
            // Past b the load acts as a finished resultant. xOffset is measured from the unclamped
            // x, and segment2Offset keeps it only where the clamped x has reached b. Moment
            // continues as vy + qy·offset, and rotation and deflection continue as the matching
            // polynomials in the offset. Example: a uniform q = 2 over [0, 4] at x = 6 gives qy =
            // 8 and vy = 16, so the moment is 16 + 8·2 = 32.
            NumericVector xOffset = xOriginal - PositionB;
            NumericVector xOffsetSquared = xOffset.Squared;

            jalrofen.vectors.Bector xGreaterThanB = x >= PositionB;

            NumericVector segment2Offset = xOffset * xGreaterThanB;

            NumericVector moments = NumericVector.sumOfProducts(qy, segment2Offset, vy);
            NumericVector thetas = NumericVector.sumOfProducts(NumericVector.APlusbCD(vy, 1.0.pure() / 2, qy, xOffset), segment2Offset, theta);
            NumericVector deltas = NumericVector.sumOfProducts(NumericVector.prod(1.pure() / 6.pure(), qy, xOffsetSquared) + NumericVector.APlusbCD(theta, 1.0.pure() / 2, vy, xOffset), segment2Offset, delta);
            shear_moment_deflection_plots res = new shear_moment_deflection_plots
            {
                Forces = qy,
                ForcesX = qx,
                Moments = moments,
                Thetas = thetas,
                Deltas = deltas
            };
            return res;
        }

        /// <summary>
        /// Covers an element of length L starting at Position. Nodal displacements 0 and 2 are
        /// scaled by EI/L³, and 1 and 3 by EI/L². Forces are constant over the element and moments
        /// are linear in x − Position.
        /// </summary>
        public static shear_moment_deflection_plots evaluateShapeFunction(NumericVector x, NumericValue Position, NumericValue L, NumericValue EI, NumericVector nodalDisplacements)
        {
            // x must lie inside the element: its first sample is not before Position and its last
            // is not beyond Position + L.
            jalrofen.system.Conditions.defensive.isTrue(x.First.value >= Position.value);
            jalrofen.system.Conditions.defensive.isTrue(x.Last.value <= Position.value + L.value);
            NumericVector xDelta = x - Position;
            NumericValue w_1 = EI / (L * L * L) * nodalDisplacements[0];
            NumericValue w_2 = EI / (L * L) * nodalDisplacements[1];
            NumericValue w_3 = EI / (L * L * L) * nodalDisplacements[2];
            NumericValue w_4 = EI / (L * L) * nodalDisplacements[3];

            shear_moment_deflection_plots res = new shear_moment_deflection_plots
            {
                Forces = NumericVector.ofSize(x.Length).withValue(12.pure() * w_1 + 6.pure() * w_2 - 12.pure() * w_3 + 6.pure() * w_4),
                Moments = NumericVector.sumOfProducts((w_1 - w_3) * 12.pure() + 6.pure() * w_2 + 6.pure() * w_4, xDelta, -6.pure() * (w_1 - w_3) * L - 4.pure() * w_2 * L - 2.pure() * w_4 * L),
                Thetas = NumericVector.sumPolynomic(xDelta, -(w_1 - w_3) * 6 * L - w_2 * 4 * L - w_4 * 2 * L, (w_1 - w_3) * 6 + w_2 * 3 + w_4 * 3, w_2 * L * L),
                Deltas = NumericVector.sumPolynomic(xDelta, L * L * w_2, -2.pure() * L * w_2 + 3.pure() * L * (w_3 - w_1) - L * w_4, w_2 - 2.pure() * (w_3 - w_1) + w_4, w_1 * L * L * L)
            };
            return res;
        }
    }
}
