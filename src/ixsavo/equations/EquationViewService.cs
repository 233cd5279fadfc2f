/*
 * Turns a span's coefficient vector into display terms. It first optionally shifts the polynomial
 * so x is measured from the span's left end, then rescales coefficients from default units into
 * the user's units for the given semantic and for length. The terms are then listed from highest
 * power down as signed magnitudes with power superscripts, and zero terms are left out.
 */
using System.Linq;
using jalrofen.config;
using ixsavo.model.design;
using ixsavo.model.equations;
using jalrofen.app;
using jalrofen.system;
using jalrofen.util.collections;
using ixtaro.drawing.structuredtext;
using jalrofen.utils;
using ixtaro.numerics;

namespace ixsavo.equations
{
    class EquationViewService
    {
        public (string, SumArray) generateEquationView(bool useAbsoluteCoords, EquationPartition spanEquations, NumericVector? rawCoefficients, string unitSemantic, string variableName, LightweightUserUnitsFacade userUnits, number_display_formatting notation)
        {
            var coefficients = transformEquationToReferenceFrameWithUnits(useAbsoluteCoords, spanEquations, rawCoefficients, unitSemantic, userUnits);

            return (unitSemantic, _generateEquationView(coefficients, variableName, notation));
        }

        internal NumericVector transformEquationToReferenceFrameWithUnits(bool useAbsoluteCoords, EquationPartition spanEquations, NumericVector? coeffs, string unitSemantic, LightweightUserUnitsFacade unitSettings)
        {
            // A null vector skips the frame shift and the unit conversion entirely.
            if (coeffs == null) return CoefficientEquationsUtils.zeroes;
            var spanLeft = spanEquations.left;
            var expressionUnits = unitSettings[unitSemantic];

            var transformed = _transformToRequestedCoordinates(spanLeft, useAbsoluteCoords, coeffs);
            var coefficients = CoefficientEquationsUtils.usingUnits(transformed, expressionUnits, unitSettings["length"]);
            return coefficients;
        }

        NumericVector _transformToRequestedCoordinates(NumericValue spanLeft, bool useAbsoluteCoords, NumericVector coeffs)
		{
            if (useAbsoluteCoords) return coeffs;

            // Relative output re-expresses the absolute polynomial about spanLeft, so x = 0 is the
            // span's left end.
            return CoefficientEquationsUtils.toRelativeFrame(coeffs, spanLeft);
        }

        internal SumArray _generateEquationView(NumericVector coefficients, string variableName, number_display_formatting notation)
        {
            var equations = new SumArray();
            // Indices are paired before reversing, so each term keeps its power while the highest
            // power is emitted first.
            foreach (var (coefficient, index) in coefficients.values.map((coefficient, index) => (coefficient, index)).Reverse().toArray())
            {
                if (coefficient.isZero()) continue;

                // Power 0 gets neither variable nor superscript, power 1 gets the variable only,
                // and higher powers also get the index: [3, 0, -1.5, 0, 0, 0] with x gives −1.5 x²
                // then +3.
                var index_string = index <= 1 ? "" : $"{index}";
                var varName = index == 0 ? "" : $" {variableName}";

                equations.elements.Add(new SumElement()
                {
                    isPositive = coefficient >= NumericsExtensions.pure(0),
                    innerValue = new SubscriptedText()
                    {
                        Text = $"{DisplayUtils.roundedNumberWithXAdditionalPlaces(coefficient.Abs().cleanValue(), 2, notation)}{varName}",
                        Superscript = index_string
                    }
                });
            }

            // When every coefficient is zero, a lone positive "0" term is shown instead of an
            // empty sum.
            if (equations.elements.Count == 0)
            {
                equations.elements.Add(new SumElement()
                {
                    isPositive = true,
                    innerValue = new SubscriptedText()
                    {
                        Text = "0"
                    }
                });
            }

            return equations;
        }
	}
}
