/*
 * Supplies the slope (rotation) diagram's page name, caption and plot data from the calculation
 * results. It also turns horizontal pointer updates into (position, slope) pairs taken from the
 * resultant plots, not from the stress plots.
 */
using beamer.model.calculation;
using jalrofen.apps.nls;
using jalrofen.util.collections;
using ixtaro.numerics;
using ixsavo.limitchecks;
using ixsavo.model.calculation;
using ixsavo.model.limits;
using ixsavo.model.plots;
using ixsavo.view.min.plot;
using strings = ixtaro.strings;
using presentation = ixsavo.view.app.ShafterPresentation;

namespace ixsavo.view.min.diagrams
{
    class SlopeDiagramHelper : DiagramViewHelper
    {
        public override string resultsPageName => "slope";
        override protected string caption => nl.strings / strings.deflection_symbols.theta_symbol;
        /// <summary>
        /// No subcaption is shown for this diagram.
        /// </summary>
        override protected string subcaption => null!;

        /// <summary>
        /// No limit or limit-check fields are set, so only the slope curve is given.
        /// </summary>
        override public diagram_props getProps(full_results results, bool flipMoment) => new diagram_props
        {
            x = results.plots.X,
            y = results.plots.Thetas,
            semantic = "angle",
            display = results.outputFlags.displaySlopeResults
        };

        /// <summary>
        /// Pairs the first X sample with the first Thetas sample.
        /// </summary>
        static (NumericValue, NumericValue) _slope(shear_moment_deflection_plots d) => (d.X[0], d.Thetas[0]);
        override protected (NumericValue, NumericValue)[]? extractSpecialValues(horizontal_pointer_results? update)
        {
            // The parentheses let a null update carry through flatMap as a null source.
            return (update?.resultant_plot_values).flatMap(a => a.Item2.map(_slope)).toArray();
        }
        override protected (NumericValue, NumericValue)? extractRulerValue(horizontal_pointer_results? update)
        {
            return (update?.resultant_plot_values).map(a => _slope(a.Item1));
        }
    }
}
