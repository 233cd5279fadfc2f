using ixsavo.equations;
using ixsavo.model.equations;
using ixtaro.numerics;

namespace shafter.utils
{
    /// <summary>
    /// The equations of a single load on [left, right], taken from the left with nothing held:
    /// force(x) is the sum of the forces left of x, moment(x) their moment about x (an applied moment
    /// counts negative), theta = ∫ moment / EI and delta = ∫ theta, both zero at the load.
    /// Coefficients are in absolute beam coordinates.
    /// </summary>
    static class ReactionFormulas
    {
        /// <summary>
        /// A point force at position gives a constant force from there on. With s = x − position,
        /// moment grows as value·s, theta as value·s²/2EI and delta as value·s³/6EI. With value 10,
        /// EI 2 and s 3: moment 30, theta 22.5, delta 22.5.
        /// </summary>
        public static coefficient_equations[] evaluateForce(NumericValue EI, NumericValue position, NumericValue value, NumericValue valueX, NumericValue left, NumericValue right)
        {
            var zero = NumericsExtensions.pure(0);
            return new[]
            {
                empty(left, position),
                new coefficient_equations
                {
                    left = position,
                    right = right,
                    forceCoefficients = CoefficientEquationsUtils.fromCoefficients(value, zero, zero, zero, zero, zero),
                    forceXCoefficients = CoefficientEquationsUtils.fromCoefficients(valueX, zero, zero, zero, zero, zero),
                    momentCoefficients = CoefficientEquationsUtils.toAbsoluteFrame(CoefficientEquationsUtils.fromCoefficients(zero, value, zero, zero, zero, zero), position),
                    thetaCoefficients = CoefficientEquationsUtils.toAbsoluteFrame(CoefficientEquationsUtils.fromCoefficients(zero, zero, value / 2 / EI, zero, zero, zero), position),
                    deltaCoefficients = CoefficientEquationsUtils.toAbsoluteFrame(CoefficientEquationsUtils.fromCoefficients(zero, zero, zero, value / 6 / EI, zero, zero), position)
                }
            };
        }

        /// <summary>
        /// An applied moment adds no force. Its moment is −value everywhere right of position, so
        /// theta = −value·s/EI and delta = −value·s²/2EI.
        /// </summary>
        public static coefficient_equations[] evaluateMoment(NumericValue EI, NumericValue position, NumericValue value, NumericValue left, NumericValue right)
        {
            var zero = NumericsExtensions.pure(0);
            return new[]
            {
                empty(left, position),
                new coefficient_equations
                {
                    left = position,
                    right = right,
                    momentCoefficients = CoefficientEquationsUtils.fromCoefficients(-value, zero, zero, zero, zero, zero),
                    thetaCoefficients = CoefficientEquationsUtils.toAbsoluteFrame(CoefficientEquationsUtils.fromCoefficients(zero, -value / EI, zero, zero, zero, zero), position),
                    deltaCoefficients = CoefficientEquationsUtils.toAbsoluteFrame(CoefficientEquationsUtils.fromCoefficients(zero, zero, -value / 2 / EI, zero, zero, zero), position)
                }
            };
        }

        /// <summary>
        /// A load varying linearly from valueA (x and y parts) at position to valueB at positionB.
        /// </summary>
        public static coefficient_equations[] evaluateDistributedForce(NumericValue EI, NumericValue position, (NumericValue x, NumericValue y) valueA, NumericValue positionB, (NumericValue x, NumericValue y) valueB, NumericValue left, NumericValue right)
        {
            // A zero-length load returns no pieces at all, not even the empty one. The check also
            // keeps length from being a zero divisor below.
            if (NumericValue.areEqual(position, positionB)) return new coefficient_equations[0];

            var zero = NumericsExtensions.pure(0);
            var length = positionB - position;
            // q(s) = qA + 2 a s, s measured from position
            var aX = (valueB.x - valueA.x) / length / 2;
            var aY = (valueB.y - valueA.y) / length / 2;
            var qxA = valueA.x;
            var qyA = valueA.y;

            // totals at positionB, from which the load acts as its resultant
            var Qx = aX * length * length + qxA * length;
            var Q = aY * length * length + qyA * length;
            // M, T and D are the middle piece's moment, theta and delta polynomials at s = length.
            // In the example above, M = 0.5/3·8 + 1/2·4 = 10/3.
            var M = aY / 3 * length * length * length + qyA / 2 * length * length;
            var T = (aY / 12 * length * length * length * length + qyA / 6 * length * length * length) / EI;
            var D = (aY / 60 * length * length * length * length * length + qyA / 24 * length * length * length * length) / EI;

            // Beyond positionB each quantity starts from its value at positionB, so the curves
            // join there without a jump.
            var pieces = new[]
            {
                empty(left, position),
                new coefficient_equations
                {
                    left = position,
                    right = positionB,
                    forceCoefficients = CoefficientEquationsUtils.toAbsoluteFrame(CoefficientEquationsUtils.fromCoefficients(zero, qyA, aY, zero, zero, zero), position),
                    forceXCoefficients = CoefficientEquationsUtils.toAbsoluteFrame(CoefficientEquationsUtils.fromCoefficients(zero, qxA, aX, zero, zero, zero), position),
                    momentCoefficients = CoefficientEquationsUtils.toAbsoluteFrame(CoefficientEquationsUtils.fromCoefficients(zero, zero, qyA / 2, aY / 3, zero, zero), position),
                    thetaCoefficients = CoefficientEquationsUtils.toAbsoluteFrame(CoefficientEquationsUtils.fromCoefficients(zero, zero, zero, qyA / 6 / EI, aY / 12 / EI, zero), position),
                    deltaCoefficients = CoefficientEquationsUtils.toAbsoluteFrame(CoefficientEquationsUtils.fromCoefficients(zero, zero, zero, zero, qyA / 24 / EI, aY / 60 / EI), position)
                },
                new coefficient_equations
                {
                    left = positionB,
                    right = right,
                    forceCoefficients = CoefficientEquationsUtils.fromCoefficients(Q, zero, zero, zero, zero, zero),
                    forceXCoefficients = CoefficientEquationsUtils.fromCoefficients(Qx, zero, zero, zero, zero, zero),
                    momentCoefficients = CoefficientEquationsUtils.toAbsoluteFrame(CoefficientEquationsUtils.fromCoefficients(M, Q, zero, zero, zero, zero), positionB),
                    thetaCoefficients = CoefficientEquationsUtils.toAbsoluteFrame(CoefficientEquationsUtils.fromCoefficients(T, M / EI, Q / 2 / EI, zero, zero, zero), positionB),
                    deltaCoefficients = CoefficientEquationsUtils.toAbsoluteFrame(CoefficientEquationsUtils.fromCoefficients(D, T, M / 2 / EI, Q / 6 / EI, zero, zero), positionB)
                }
            };
            // a load that ends at the span's right end has no piece beyond it (the end's value is the load's own piece)
            return NumericValue.areEqual(positionB, right) ? pieces[..2] : pieces;
        }

        /// <summary> No contribution left of the load (keeps the span covered from its left end). </summary>
        static coefficient_equations empty(NumericValue left, NumericValue right)
        {
            return new coefficient_equations
            {
                left = left,
                right = right
            };
        }
    }
}
