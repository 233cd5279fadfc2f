/*
 * Supplies the moment diagram to DiagramViewHelper: a text caption, the Moments curve against X
 * with mirrored flexure limit lines, and (x, moment) pairs read from pointer updates. It follows
 * the same pattern as the shear and deflection helpers.
 */
using jalrofen.apps.nls;
using jalrofen.util.collections;
using ixtaro.drawing.structuredtext;
using ixtaro.numerics;
using ixtaro.strings;
using ixsavo.model.calculation;
using ixsavo.model.plots;
using ixsavo.view.min.plot;

namespace ixsavo.view.min.diagrams 
{
	class MomentDiagramHelper : DiagramViewHelper {

        public override string resultsPageName => "moment";

		/// <summary>
		/// This helper sets a plain string caption and has no structuredCaption override, unlike
		/// the shear and deflection helpers.
		/// </summary>
		protected override string caption => nl.strings / deflection_symbols.moment_symbol;

		protected override string subcaption => null;

		public override diagram_props getProps(full_results results, bool flipMoment)
		{
			return new diagram_props {
				x = results.plots.X,
				y = results.plots.Moments,
				limit = results.limitPlots?.flexureLimit?.allowedPlot,
				limitNeg = (-1) * results.limitPlots?.flexureLimit?.allowedPlot,
				limitCheck = results.loadRatios?.flexure?.ratio?.cleanValue(),
				limitCheckNeg = results.loadRatios?.flexure?.ratio?.cleanValue(),
				semantic = "moment",
				display = results.outputFlags.displayMoment,
				inverted = flipMoment
			};
		}
	
		static (NumericValue, NumericValue) _moment(shear_moment_deflection_plots d) => 
			(d.X[0], d.Moments[0]);

		/// <summary>
		/// Each plot in Item2 of the update's resultant_plot_values becomes an (x, moment) pair
		/// taken from its first point. extractRulerValue below reads Item1 instead.
		/// </summary>
		protected override (NumericValue, NumericValue)[] extractSpecialValues(
			horizontal_pointer_results? update
		) => (update?.resultant_plot_values)
			.flatMap(a => a.Item2.map(_moment))
			.toArray();

		protected override (NumericValue,NumericValue)? extractRulerValue(
			horizontal_pointer_results? update
		) => (update?.resultant_plot_values)
			.map(a => _moment(a.Item1));
	}
}
