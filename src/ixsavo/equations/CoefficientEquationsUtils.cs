/*
 * Treats a six-element NumericVector as polynomial coefficients, constant term first through the
 * fifth power, and supplies building, evaluating, summing, frame-shifting and unit-rescaling of
 * those polynomials. coefficient_equations values combine by intersecting their ranges and summing
 * each of their coefficient vectors, with null vectors acting as absent terms. Frame shifts
 * re-express a polynomial about a new origin so a span's equation can be read in span-relative or
 * absolute position.
 */
using System.Collections.Generic;
using ixsavo.model.equations;
using jalrofen.system;
using ixtaro.numerics;

namespace ixsavo.equations
{
    static class CoefficientEquationsUtils
    {
        /// <summary>
        /// Expression-bodied, so each read builds a new six-element vector and callers never share
        /// one instance.
        /// </summary>
        public static NumericVector zeroes => NumericVector.ofSize(6);

        public static NumericVector fromCoefficients(NumericValue c, NumericValue x1, NumericValue x2, NumericValue x3, NumericValue x4, NumericValue x5)
        {
            return NumericVector.ofValues(c, x1, x2, x3, x4, x5); 
        }

        /// <summary>
        /// With shift s the result q satisfies q(X) = p(X - s), so a polynomial written in distance
        /// from the span's left end becomes one in absolute position X.
        /// </summary>
        public static NumericVector toAbsoluteFrame(NumericVector equationInRelativeFrame, NumericValue absoluteLeftPosition)
        {
            return shiftFrameOfReference(equationInRelativeFrame, absoluteLeftPosition);
        }

        public static NumericVector toRelativeFrame(NumericVector equationInAbsoluteFrame, NumericValue absoluteLeftPosition)
        {
            return shiftFrameOfReference(equationInAbsoluteFrame, -absoluteLeftPosition);
        }

        /// <summary>
        /// Expands p(x - shift) with binomial coefficients (1, 2, 3, 4, 5 and 3, 6, 10 and so on)
        /// in Horner form, each row giving one output power. Example: p(x) = x with shift 2 gives c
        /// = 2 * (-1) = -2 and x1 = 1, i.e. x - 2. Reads indices 0 to 5, so the input needs at
        /// least six elements.
        /// </summary>
        public static NumericVector shiftFrameOfReference(NumericVector eq, NumericValue shift)
        {
            var c = eq[0];
            var x1 = eq[1];
            var x2 = eq[2];
            var x3 = eq[3];
            var x4 = eq[4];
            var x5 = eq[5];
            
            return NumericVector.ofValues(
                c + shift * (-x1 + shift * ( x2 + shift * (-x3 + shift * ( x4 + shift * (-x5) )))),
                   x1 + shift * (-2 * x2 + shift * ( 3 * x3 + shift * (-4 * x4 + shift *  5 * x5  ))),
                        x2 +  shift   * (-3 * x3 + shift * ( 6 * x4 + shift * (-10 * x5) )),
                                x3 + shift * (-4 * x4 +  shift * (10 * x5) ),
                                        x4 + shift * (-5 * x5),
                                                x5
            );
        }

        /// <summary>
        /// The result range is the overlap of both ranges: [0, 5] plus [2, 8] gives [2, 5].
        /// </summary>
        internal static coefficient_equations add(coefficient_equations a, coefficient_equations b)
        {
            return new()
            {
                left = NumericValue.max(a.left, b.left),
                right = NumericValue.min(a.right, b.right),
                forceCoefficients = CoefficientEquationsUtils.add(a.forceCoefficients, b.forceCoefficients),
                forceXCoefficients = CoefficientEquationsUtils.add(a.forceXCoefficients, b.forceXCoefficients),
                momentCoefficients =  CoefficientEquationsUtils.add(a.momentCoefficients, b.momentCoefficients),
                thetaCoefficients =  CoefficientEquationsUtils.add(a.thetaCoefficients, b.thetaCoefficients),
                deltaCoefficients =  CoefficientEquationsUtils.add(a.deltaCoefficients, b.deltaCoefficients),
                deltaXCoefficients =  CoefficientEquationsUtils.add(a.deltaXCoefficients, b.deltaXCoefficients),
            };
        }

        /// <summary>
        /// A missing side leaves the other vector unchanged, and null is returned only when both
        /// are missing.
        /// </summary>
        static NumericVector? add(NumericVector? a, NumericVector? b)
        {
            if (a == null && b == null) return null;
            if (a != null && b == null) return a;
            if (a == null && b != null) return b;
            return a + b;
        }

        /// <summary>
        /// Folds from a vector-less equation over the given range, so the result range is that
        /// range narrowed by every equation's range.
        /// </summary>
        public static coefficient_equations add(NumericValue left, NumericValue right, IEnumerable<coefficient_equations> eqs)
        {
            coefficient_equations result = new()
            {
                left = left,
                right = right
            };

            foreach (var eq in eqs)
            {
                result = add(result, eq);
            }

            return result;
        }

        public static NumericValue evaluateAt(NumericVector? coefficients, NumericValue x)
        {
            return coefficients == null ? NumericsExtensions.pure(0) : evaluate(coefficients, NumericVector.ofValues(x)).First;
        }

        /// <summary>
        /// Horner evaluation of the polynomial at each x. A null polynomial returns the freshly
        /// sized result without any length check, while a non-null one must have exactly six
        /// coefficients.
        /// </summary>
        public static NumericVector evaluate(NumericVector? coefficients, NumericVector x)
        {
            var N = x.Length;
            var result = NumericVector.ofSize(N);
            if (coefficients == null) return result;
            Conditions.assert.equals(6, coefficients.Length, "Expected {0} but found {1}{2}", 0, "ce-ea-115");

            var c = coefficients[0];
            var c1 = coefficients[1];
            var c2 = coefficients[2];
            var c3 = coefficients[3];
            var c4 = coefficients[4];
            var c5 = coefficients[5];
            var xValues = x.values;
            var resultVals = result.values;
            for (int i = 0; i < N; i++)
            {
                var x_i = xValues[i];
                resultVals[i] = c + x_i * (c1 + x_i * (c2 + x_i * (c3 + x_i * (c4 + x_i * c5))));
            }

            return result;
        }

        /// <summary>
        /// Coefficient i is scaled by nativeToExpression / nativeToLength^i, because the term c_i
        /// x^i carries expression units divided by length^i. With N = 6 the factors are e, e/L,
        /// e/L², up to e/L⁵. The running power stays a RationalNumber and is approximated only per
        /// element.
        /// </summary>
        public static NumericVector usingUnits(NumericVector coefficients, unit_info expressionUnits, unit_info lengthUnits)
        {
            var N = coefficients.Length;
            var defaultExpressionUnits = expressionUnits.getDefaultUnits();
            var defaultLengthUnits = lengthUnits.getDefaultUnits();
            var nativeToExpression = expressionUnits.multiplierFrom(defaultExpressionUnits);
            var nativeToLengthCoefficient = lengthUnits.multiplierFrom(defaultLengthUnits);
            var coefficientAdjustmentVector = NumericVector.ofSize(N);
            var prevCoefficient = new RationalNumber(1, 1);
            for (int i = 0; i < N; i++)
            {
                // Which one is RHS? It's the *denominator*.
                coefficientAdjustmentVector[i] = (nativeToExpression / prevCoefficient).toApprox();
                prevCoefficient *= nativeToLengthCoefficient;
            }

            var result = coefficients * coefficientAdjustmentVector;
            return result;
        }
    }
}
