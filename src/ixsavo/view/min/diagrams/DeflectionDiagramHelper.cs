/*
 * Supplies the deflection diagram to the shared DiagramViewHelper base. getProps builds the Deltas
 * curve against X, with mirrored displacement limit lines, from a full_results. The two extract
 * methods turn a horizontal pointer update into (x, deflection) pairs, each read from the first
 * point of a plot.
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
	class DeflectionDiagramHelper : DiagramViewHelper
	{
        public override string resultsPageName => "deflection";

		protected override string caption => null;

		protected override StructuredText structuredCaption => symbol;

		protected override string subcaption => null;
        
		/// <summary>
		/// A new object is built on each read. The delta symbol with subscript y is the only
		/// caption, since caption and subcaption stay null.
		/// </summary>
		public static StructuredText symbol => new SubscriptedText {
			Text = nl.strings / deflection_symbols.delta_symbol,
			Subscript = "y"
		};

		public override diagram_props getProps(full_results results, bool flipMoment)
		{
			return new diagram_props {
				x = results.plots.X,
				y = results.plots.Deltas,
				limit = results.limitPlots?.displacementY,
				limitNeg = (-1) * results.limitPlots?.displacementY,
				limitCheck = results.loadRatios?.deflection?.ratio?.cleanValue(),
				limitCheckNeg = results.loadRatios?.deflection?.ratio?.cleanValue(),
				semantic = "deflection",
				display = results.outputFlags.displayDeflectionResults
			};
		}

		/// <summary>
		/// Reads only index 0 of X and Deltas, so each plot needs at least one point or the
		/// indexing throws.
		/// </summary>
		static (NumericValue, NumericValue) _deflection(shear_moment_deflection_plots d) => (d.X[0], d.Deltas[0]);

		protected override (NumericValue, NumericValue)[] extractSpecialValues(
			horizontal_pointer_results? update
		) => (update?.resultant_plot_values)
			.flatMap(a => a.Item2.map(_deflection))
			.toArray();

		protected override (NumericValue,NumericValue)? extractRulerValue(
			horizontal_pointer_results? update
		) => (update?.resultant_plot_values)
			.map(a => _deflection(a.Item1));
	}
}
