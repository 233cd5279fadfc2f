/*
 * Describes the diagram for axial displacement along the beam, titled δ with subscript z. It takes
 * its x and y data from the full results plots, and its pointer readouts from the first point of
 * each plot.
 */
using beamer.model.calculation;
using ixtaro.drawing.structuredtext;
using ixtaro.numerics;
using ixsavo.model.calculation;
using ixsavo.model.plots;
using ixsavo.view.design.controller;
using ixsavo.view.min.plot;
using static ixtaro.strings.deflection_symbols;
using static jalrofen.util.collections.SystemCollectionsExtensions;

namespace ixsavo.view.min.diagrams;

class AxialDisplacementDiagramHelper : DiagramViewHelper
{
    /// <summary>
    /// Returns null when the plot has no DeltasX. Otherwise it pairs element 0 of X with element 0
    /// of DeltasX, so both arrays need at least one element.
    /// </summary>
    private static (NumericValue, NumericValue)? _deflection(shear_moment_deflection_plots d) =>
        d.DeltasX is null ? null : (d.X[0], d.DeltasX[0]);

    public override string resultsPageName => "deflection-x";
    protected override string? caption => null;

    protected override StructuredText? structuredCaption => symbol;

    public static StructuredText symbol => new SubscriptedText
    {
        Text = "δ", Subscript = "z"
    };

    protected override string? subcaption => null;

    /// <summary>
    /// The diagram shows only when both the deflection flag and the horizontal deflection flag are
    /// set.
    /// </summary>
    public override diagram_props getProps(full_results results, bool flipMoment) =>
        new()
        {
            x = results.plots.X,
            y = results.plots.DeltasX,
            semantic = "deflection",
            display = results.outputFlags.displayDeflectionResults && results.outputFlags.displayHorizontalDeflection,
            inverted = true,
        };

    /// <summary>
    /// Each pointer entry's Item2 plots are passed through _deflection to give the marker pairs.
    /// </summary>
    protected override (NumericValue, NumericValue)[] extractSpecialValues(horizontal_pointer_results? update) =>
        (update?.resultant_plot_values)
            .flatMap(static a => a.Item2.flatMap(_deflection)).toArray();

    /// <summary>
    /// The ruler reading comes from the entry's Item1 plot alone.
    /// </summary>
    protected override (NumericValue, NumericValue)? extractRulerValue(
        horizontal_pointer_results? update) =>
        (update?.resultant_plot_values).flatMap(static a => _deflection(a.Item1));
}
