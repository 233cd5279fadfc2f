/*
 * Describes the diagram for axial force along the beam, titled N with subscript z, and shown only
 * when the displayTensile flag is set. The y data is plots.ForcesX, drawn inverted, with the
 * compression limit and compressive load ratio as its check. Pointer readouts take the first point
 * of each resultant plot that has force data.
 */
using beamer.model.calculation;
using jalrofen.apps.nls;
using ixtaro.drawing.structuredtext;
using ixtaro.numerics;
using ixtaro.strings;
using ixsavo.limitchecks;
using ixsavo.model.calculation;
using ixsavo.model.plots;
using ixsavo.view.app;
using ixsavo.view.design.controller;
using ixsavo.view.min.plot;
using static ixtaro.strings.deflection_symbols;
using static ixtaro.strings.deflection_labels;
using static jalrofen.util.collections.SystemCollectionsExtensions;

namespace ixsavo.view.min.diagrams;

class CompressiveForceDiagramHelper : DiagramViewHelper
{
    /// <summary>
    /// Returns null when ForcesX is missing. Otherwise it pairs the first X with the first ForcesX,
    /// so both need at least one element.
    /// </summary>
    private static (NumericValue, NumericValue)? _force(shear_moment_deflection_plots d) =>
        d.ForcesX is null ? null : (d.X[0], d.ForcesX[0]);

    /// <summary>
    /// The public constant lets other code refer to this page name without creating an instance.
    /// </summary>
    public const string name = "compressive-force";

    public override string resultsPageName => name;
    protected override string? caption => null;

    protected override StructuredText? structuredCaption => symbol;

    public static StructuredText symbol => new SubscriptedText
    {
        Text = "N", Subscript = "z",
    };

    protected override string? subcaption => null;

    public override PlotSettings settings
    {
        get
        {
            var theme = IxsavoPresentation.Current.lightThemeAlpha;

            return new()
            {
                captionColor = theme.subtle.foreground,
                subcaptionColor = theme.subtle.foreground,
                
                lineFillTextureEnabled = true,
                lineFillTexturePositive = false,
                lineFillTextureNegative = true,
                lineFillTextureArrowHeads = false,

                positiveSuffix = " " + nl.strings / compression,
                negativeSuffix = " " + nl.strings / tension,
            };
        }
    }

    public override diagram_props getProps(full_results results, bool flipMoment) =>
        new()
        {
            x = results.plots.X,
            y = results.plots.ForcesX,
            semantic = "force",
            display = results.outputFlags.displayTensile,
            limit = results.limitPlots?.compressionLimit?.allowedVector,
            limitCheck = results.loadRatios?.compressive?.ratio?.cleanValue(),
            inverted = true
        };

    /// <summary>
    /// The special values come from the Item2 plots of each resultant entry, passed through _force.
    /// </summary>
    protected override (NumericValue, NumericValue)[] extractSpecialValues(horizontal_pointer_results? update) =>
        (update?.resultant_plot_values)
            .flatMap(static a => a.Item2.flatMap(_force)).toArray();

    /// <summary>
    /// The ruler reading comes from the entry's Item1 plot alone.
    /// </summary>
    protected override (NumericValue, NumericValue)? extractRulerValue(
        horizontal_pointer_results? update) =>
        (update?.resultant_plot_values).flatMap(static a => _force(a.Item1));
}
