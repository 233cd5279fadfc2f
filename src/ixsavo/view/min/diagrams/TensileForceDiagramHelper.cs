/*
 * Supplies the axial force diagram: its page name, a subscripted N-z caption, plot styling and
 * plot data from the X-direction force series. Only a lower tension limit is set, and pointer
 * updates become (position, force) pairs only where a force series exists.
 */
using beamer.model.calculation;
using jalrofen.apps.nls;
using jalrofen.util.collections;
using ixtaro.drawing.structuredtext;
using ixtaro.numerics;
using ixsavo.limitchecks;
using ixsavo.model.calculation;
using ixsavo.model.limits;
using ixsavo.model.plots;
using ixsavo.view.min.plot;
using strings = ixtaro.strings;
using static ixtaro.strings.deflection_symbols;
using presentation = ixsavo.view.app.ShafterPresentation;

namespace ixsavo.view.min.diagrams
{
    class TensileForceDiagramHelper : DiagramViewHelper
    {
        /// <summary>
        /// The new modifier hides an inherited member named name; the constant is also returned as
        /// the page name.
        /// </summary>
        new public const string name = "tensile-force";
        public override string resultsPageName => name;
        /// <summary>
        /// Plain caption is null because the caption is given as structured text below.
        /// </summary>
        override protected string caption => null!;
        override protected StructuredText structuredCaption => symbol;
        override protected string subcaption => null!;
        /// <summary>
        /// A new SubscriptedText is built on every read.
        /// </summary>
        public static StructuredText symbol => new SubscriptedText
        {
            Text = "N",
            Subscript = "z"
        };
        /// <summary>
        /// Texture fill is drawn only on the negative side. Positive values get the compression
        /// suffix and negative values get the tension suffix.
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
                    positiveSuffix = " " + nl.strings / strings.deflection_labels.compression,
                    negativeSuffix = " " + nl.strings / strings.deflection_labels.tension
                };
            }
        }

        /// <summary>
        /// Only the lower bound is given: the allowed tension vector times -1. For example, an
        /// allowed value of 10 gives a limitNeg of -10. inverted is set to true.
        /// </summary>
        override public diagram_props getProps(full_results results, bool flipMoment) => new diagram_props
        {
            x = results.plots.X,
            y = results.plots.ForcesX,
            semantic = "force",
            display = results.outputFlags.displayTensile,
            limitNeg = ((NumericValue)(-1)) * results.limitPlots?.tensionLimit?.allowedVector,
            limitCheckNeg = results.loadRatios?.tensile?.ratio?.cleanValue(),
            inverted = true
        };

        /// <summary>
        /// Returns null when ForcesX is absent, so that plot gives no pair.
        /// </summary>
        static (NumericValue, NumericValue)? _force(shear_moment_deflection_plots d) {
            if (d.ForcesX == null) return null;
            return (d.X[0], d.ForcesX[0]);
        }
        
        override protected (NumericValue, NumericValue)[]? extractSpecialValues(horizontal_pointer_results? update)
        {
            // flatMap is used on the inner list instead of map because _force can return null.
            return (update?.resultant_plot_values).flatMap(a => a.Item2.flatMap(_force)).toArray();
        }
        
        override protected (NumericValue, NumericValue)? extractRulerValue(horizontal_pointer_results? update)
        {
            // The result is null if the update, its resultant values or the force series is
            // missing.
            return (update?.resultant_plot_values).flatMap(a => _force(a.Item1));
        }
    }
}
