/*
 * Builds the displayed form of a span's equation, returned as a string with a SumArray. Each call
 * creates a new EquationViewService and passes every argument through; rawCoefficients may be
 * null.
 */
using jalrofen.app;
using jalrofen.config;
using ixtaro.drawing.structuredtext;
using ixtaro.numerics;
using ixsavo.equations;
using ixsavo.model.equations;

namespace ixsavo.view.client;

internal static class EquationsClient
{
    public static (string, SumArray) generateEquationView(bool useAbsoluteCoords, EquationPartition spanEquations, NumericVector? rawCoefficients, string unitSemantic, string variableName, LightweightUserUnitsFacade userUnits, number_display_formatting notation)
    {
        return new EquationViewService().generateEquationView(useAbsoluteCoords, spanEquations, rawCoefficients, unitSemantic, variableName, userUnits, notation);
    }
}
