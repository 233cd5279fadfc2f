/*
 * Extends the chart page with an equations section stacked below the diagrams. Each incoming
 * equation partition is turned into display rows by the subclass's getEquationRow, which takes the
 * coordinate variable name and the solver flags. The row count decides whether the section is
 * shown at all. Layout runs again after each update so the page height fits the new rows.
 */
using System;
using jalrofen.app;
using jalrofen.config;
using jalrofen.util.collections;
using jalrofen.view;
using ixtaro.drawing.structuredtext;
using ixsavo.model.equations;
using ixsavo.model.solver;
using ixsavo.view.design.equations;

namespace ixsavo.view.design.resultspanel;

abstract class ChartPageWithEquations : ChartPage
{
    protected EquationsModuleView equationsModuleView { get; set; }
    
    /// <summary>
    /// A subclass returns null when a partition should produce no row, for example when the flags
    /// turn its equations off.
    /// </summary>
    protected abstract (object symbol, (string, SumArray) value, EquationPartition fullEq)? getEquationRow(
        EquationPartition equations, bool usingAbsoluteCoords, LightweightUserUnitsFacade userUnits,
        number_display_formatting notation,
        string xVariableName, solver_output_flags? flags);

    // becomes false when there are no rows to display. In that case, we want to hide the section so we
    // don't get a gap.
    private bool hasEquationRows { get; set; } = true;
    
    public override void create()
    {
        base.create();
        // Made after base.create, so diagramsView already exists when both views are put into
        // children.
        equationsModuleView = new EquationsModuleView
        {
            designViewController = controller,
            margin = new Padding { top = 0.75 * Presentation.Current.RowHeight },
        };

        addSubviews(new IPortableView[] { equationsModuleView }.notNull().toArray());
        children = new IPortableView[] { diagramsView, equationsModuleView };
    }

    public override void LayoutSubviews()
    {
        // The section is hidden when the controller turns results modules off or when the last
        // update produced no rows. It is checked before base layout, which stacks children.
        equationsModuleView.hidden = !(controller.displayResultsModules && hasEquationRows);
        base.LayoutSubviews();
    }

    public void receiveProps((EquationPartition[] equations, bool usingAbsoluteCoords, solver_output_flags? flags) props)
    {
        var userUnits = controller.userUnits;
        var notation = controller.notation;
        // Absolute coordinates use "x" as the equation variable and relative ones use "u".
        var variableName = props.usingAbsoluteCoords ? "x" : "u";
        var dataRows =
            props.equations?.flatMap(
                    a => getEquationRow(a, props.usingAbsoluteCoords, userUnits, notation, variableName, props.flags))
                .toArray() ?? Array.Empty<(object symbol, (string, SumArray) value, EquationPartition fullEq)>();
        hasEquationRows = dataRows.Length != 0;
        equationsModuleView.receiveProps((dataRows), props.usingAbsoluteCoords);
        // Layout is requested here because the number of rows changes the page height and the
        // visibility of the section.
        relayout();
    }
}
