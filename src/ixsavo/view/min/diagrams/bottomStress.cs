/*
 * Describes the diagram for longitudinal bending stress at the bottom fibre. Its caption is the
 * bending stress symbol and its subcaption the localized "bottom". It uses separate tension and
 * compression limits and ratios. Positive values carry the tension suffix and negative values the
 * compression suffix, with texture filling only the negative side.
 */
using beamer.model.calculation;
using jalrofen.apps.nls;
using ixtaro.drawing.structuredtext;
using ixtaro.numerics;
using ixtaro.strings;
using ixsavo.limitchecks;
using ixsavo.model.calculation;
using ixsavo.view.app;
using ixsavo.view.design.controller;
using ixsavo.view.min.plot;
using static ixtaro.strings.deflection_symbols;
using static jalrofen.apps.nls.NLStrings;
using static ixtaro.strings.deflection_labels;
using static jalrofen.util.collections.SystemCollectionsExtensions;

namespace ixsavo.view.min.diagrams;

class BottomBendingStressDiagramHelper : DiagramViewHelper
{
    /// <summary>
    /// There is no null check here, unlike the helpers based on resultant plots, so every stress
    /// ruler value must carry x and bendingStressBottom with at least one element.
    /// </summary>
    private static (NumericValue, NumericValue) _bendingBottom(internal_stress_ruler_values d) =>
        new(d.x[0], d.bendingStressBottom[0]);

    public override string resultsPageName => "bottom-bending-stress";
    protected override string? caption => nl.strings / bending_stress_symbol;
    protected override string? subcaption => Current[bottom].toLocalized();

    public override PlotSettings settings
    {
        get
        {
            // The light alpha theme supplies the muted colour for both caption lines.
            var theme = IxsavoPresentation.Current.lightThemeAlpha;

            return new()
            {
                captionColor = theme.subtle.foreground,
                subcaptionColor = theme.subtle.foreground,
                
                lineFillTextureEnabled = true,
                lineFillTexturePositive = false,
                lineFillTextureNegative = true,
                lineFillTextureArrowHeads = false,

                positiveSuffix = " " + nl.strings / tension,
                negativeSuffix = " " + nl.strings / compression,
            };
        }
    }

    /// <summary>
    /// The y data comes from max_stress_plots_h; when that is absent, y is null.
    /// </summary>
    public override diagram_props getProps(full_results results, bool flipMoment) =>
        new()
        {
            x = results.plots.X,
            y = results.max_stress_plots_h?.longitudinalBendingStressBottom,
            limit = results.limitPlots?.bendingStress?.Item2,
            limitNeg = (NumericValue)(-1) * (results.limitPlots?.negativeBendingStrength?.Item2 ?? results.limitPlots?.bendingStress?.Item2),
            limitCheck = results.stressRatios?.bendingStrengthTensionBottom?.ratio?.cleanValue(),
            limitCheckNeg = results.stressRatios?.bendingStrengthCompressionBottom?.ratio?.cleanValue(),
            semantic = "pressure",
            display = results.outputFlags.displayShearAndMomentResults,
        };

    /// <summary>
    /// This uses map rather than flatMap per plot, because _bendingBottom always returns a pair.
    /// </summary>
    protected override (NumericValue, NumericValue)[] extractSpecialValues(horizontal_pointer_results? update) =>
        update?.stress_plot_values
            .flatMap(static a => a.Item2.map(_bendingBottom)).toArray();

    protected override (NumericValue, NumericValue)? extractRulerValue(horizontal_pointer_results? update) =>
        update?.stress_plot_values.map(static a => _bendingBottom(a.Item1));
}
