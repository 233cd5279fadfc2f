/*
 * A chart page for axial displacement along the beam. Its constructor installs the axial
 * displacement diagram helper. Its equation rows come from the horizontal delta-x coefficients of
 * each partition, and a row is made only when the solver flags turn on both deflection equations
 * and horizontal deflection.
 */
using jalrofen.app;
using jalrofen.apps.nls;
using jalrofen.config;
using ixtaro.drawing.structuredtext;
using ixtaro.strings;
using ixsavo.model.equations;
using ixsavo.model.solver;
using ixsavo.view.client;
using ixsavo.view.min.diagrams;

namespace ixsavo.view.design.resultspanel.panels;

class AxialDisplacementPage : ChartPageWithEquations, ResultPage
{
    public override string title => nl.strings / deflection_labels.axial_displacement;

    public AxialDisplacementPage()
    {
        helper = new AxialDisplacementDiagramHelper();
    }

    protected override (object symbol, (string, SumArray) value, EquationPartition fullEq)? getEquationRow(
        EquationPartition equations, bool usingAbsoluteCoords, LightweightUserUnitsFacade userUnits,
        number_display_formatting notation, string xVariableName, solver_output_flags? flags)
    {
        // Null flags fail both patterns, so no row is made when no flags were given.
        if (flags is not {displayDeflectionEquations: true} || flags is not {displayHorizontalDeflection: true})
        {
            return null;
        }
        // The deflection symbol and the "deflection" unit semantic are used, but with
        // deltaXCoefficients, so the equation shows horizontal movement.
        return (DeflectionDiagramHelper.symbol, EquationsClient.generateEquationView(usingAbsoluteCoords,
                    equations, equations.aggregate.deltaXCoefficients, "deflection", xVariableName, userUnits, notation),
                equations);
    }
}
