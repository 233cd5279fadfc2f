/*
 * Supplies the shear-stress diagram's page name, caption, plot data and pointer values from the
 * calculation results. getProps reads the longitudinal shear stress series and its limit, and the
 * two extract methods turn pointer updates into (position, shear stress) pairs.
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

namespace ixsavo.view.min.diagrams
{
    class ShearStressDiagramHelper : DiagramViewHelper
    {
        public override string resultsPageName => "shear-stress";
        override protected string caption => nl.strings / strings.deflection_symbols.shear_stress_symbol;
        override protected string subcaption => "max";

        /// <summary>
        /// The lower limit line is the shear limit times -1. Both limit checks read the same
        /// shearStrength ratio, so the upper and lower bounds report one ratio.
        /// </summary>
        override public diagram_props getProps(full_results results, bool flipMoment) => new diagram_props
        {
            x = results.plots.X,
            y = results.max_stress_plots_h?.longitudinalShearStress,
            limit = results.limitPlots?.shearStress?.Item2,
            limitNeg = ((NumericValue)(-1)) * results.limitPlots?.shearStress?.Item2,
            limitCheck = results.stressRatios?.shearStrength?.ratio?.cleanValue(),
            limitCheckNeg = results.stressRatios?.shearStrength?.ratio?.cleanValue(),
            semantic = "pressure",
            display = results.outputFlags.displayShearAndMomentResults
        };

        /// <summary>
        /// Takes only the first sample of the ruler values, pairing its x with its shear stress.
        /// </summary>
        static (NumericValue, NumericValue) shear(internal_stress_ruler_values d) => (d!.x[0], d.shearStress[0]);

        override protected (NumericValue, NumericValue)[]? extractSpecialValues(horizontal_pointer_results? update)
        {
            // Each stress_plot_values entry's Item2 collection goes through shear and the lists
            // are joined into one array; a null update yields null.
            return update?.stress_plot_values.flatMap(a => a.Item2.map(shear)).toArray();
        }

        override protected (NumericValue, NumericValue)? extractRulerValue(horizontal_pointer_results? update)
        {
            // Only Item1 is used here, so one pair comes back for the ruler.
            return update?.stress_plot_values.map(a => shear(a.Item1));
        }
    }
}
