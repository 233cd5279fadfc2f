/*
 * Supplies the diagram for bending stress at the top fibre: page name, localized "top" subcaption,
 * fill and suffix styling, plot data and limits. Pointer updates are turned into (position, top
 * bending stress) pairs read from the stress ruler values.
 */
using beamer.model.calculation;
using jalrofen.apps.nls;
using jalrofen.util.collections;
using ixtaro.numerics;
using ixsavo.limitchecks;
using ixsavo.model.calculation;
using ixsavo.model.limits;
using ixsavo.model.plots;
using ixsavo.view.min.diagrams.model;
using ixsavo.view.min.plot;
using strings = ixtaro.strings;
using presentation = ixsavo.view.app.ShafterPresentation;

namespace ixsavo.view.min.diagrams
{
    class TopBendingStressDiagramHelper : DiagramViewHelper
    {
        public override string resultsPageName => "top-bending-stress";
        override protected string caption => nl.strings / strings.deflection_symbols.bending_stress_symbol;
        /// <summary>
        /// The subcaption is the localized label for "top".
        /// </summary>
        override protected string subcaption => NLStrings.Current[strings.deflection_labels.top].toLocalized();
        /// <summary>
        /// Fill and suffixes mirror the tensile diagram: the fill texture stays on the negative
        /// side, but here positive values are labelled tension and negative values compression.
        /// </summary>
        override public PlotSettings settings
        {
            get
            {
                var theme = presentation.Current.lightThemeAlpha;
                return new PlotSettings
                {
                    captionColor = theme.subtle.foreground,
                    subcaptionColor = theme.subtle.foreground,
                    lineFillTextureEnabled = true,
                    lineFillTexturePositive = false,
                    lineFillTextureNegative = true,
                    lineFillTextureArrowHeads = false,
                    positiveSuffix = " " + nl.strings / strings.deflection_labels.tension,
                    negativeSuffix = " " + nl.strings / strings.deflection_labels.compression
                };
            }
        }

        /// <summary>
        /// The upper limit prefers the negative bending strength and falls back to bending stress.
        /// The lower limit always uses bending stress times -1. For example, with no negative
        /// strength and a bending stress of 24, the limits are 24 and -24. Tension and compression
        /// use separate top-fibre ratios.
        /// </summary>
        override public diagram_props getProps(full_results results, bool flipMoment) => new diagram_props
        {
            x = results.plots.X,
            y = results.max_stress_plots_h?.longitudinalBendingStressTop,
            limit = results.limitPlots?.negativeBendingStrength?.Item2 ?? results.limitPlots?.bendingStress?.Item2,
            limitNeg = ((NumericValue)(-1)) * results.limitPlots?.bendingStress?.Item2,
            limitCheck = results.stressRatios?.bendingStrengthTensionTop?.ratio?.cleanValue(),
            limitCheckNeg = results.stressRatios?.bendingStrengthCompressionTop?.ratio?.cleanValue(),
            semantic = "pressure",
            display = results.outputFlags.displayShearAndMomentResults
        };

        /// <summary>
        /// Pairs the first x sample with the first top bending stress sample.
        /// </summary>
        static (NumericValue, NumericValue) _top(internal_stress_ruler_values d) => (d!.x[0], d.bendingStressTop[0]);
        
        override protected (NumericValue, NumericValue)[]? extractSpecialValues(horizontal_pointer_results? update)
        {
            // The Item2 lists of all entries are mapped through _top and joined into one array.
            return update?.stress_plot_values.flatMap(a => a.Item2.map(_top)).toArray();
        }

        override protected (NumericValue, NumericValue)? extractRulerValue(horizontal_pointer_results? update)
        {
            // Builds the single ruler pair from Item1.
            return update?.stress_plot_values.map(a => _top(a.Item1));
        }
    }
}
