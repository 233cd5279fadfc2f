/*
 * Supplies the shear diagram to DiagramViewHelper: a V-with-subscript-y caption, the Forces curve
 * against X with mirrored shear limit lines, and (x, force) pairs read from pointer updates.
 */
using jalrofen.util.collections;
using ixtaro.drawing.structuredtext;
using ixtaro.numerics;
using ixtaro.strings;
using ixsavo.limitchecks;
using ixsavo.model.calculation;
using ixsavo.model.plots;
using ixsavo.view.min.plot;

namespace ixsavo.view.min.diagrams 
{
	class ShearDiagramHelper : DiagramViewHelper {

        public override string resultsPageName => "shear";

		protected override string caption => null;

		protected override StructuredText structuredCaption => symbol;

		protected override string subcaption => null;

		public static StructuredText symbol => new SubscriptedText {
			Text = "V",
			Subscript = "y"
		};

		public override diagram_props getProps(full_results results, bool flipMoment)
		{
			return new diagram_props {
				x = results.plots.X,
				y = results.plots.Forces,
				semantic = "force",
				display = results.outputFlags.displayShear,
				limit = results.limitPlots?.shearLimit?.allowedVector,
				limitNeg = (-1) * results.limitPlots?.shearLimit?.allowedVector,
				limitCheck = results.loadRatios?.shear?.ratio?.cleanValue(),
				limitCheckNeg = results.loadRatios?.shear?.ratio?.cleanValue()
			};
		}

		/// <summary>
		/// Reads index 0 of X and Forces, so each plot needs at least one point. For example, X =
		/// [2] with Forces = [5] gives (2, 5).
		/// </summary>
		static (NumericValue, NumericValue) _force(shear_moment_deflection_plots d) =>
			(d.X[0], d.Forces[0]);

		protected override (NumericValue, NumericValue)[] extractSpecialValues(
			horizontal_pointer_results? update
		) => (update?.resultant_plot_values)
			.flatMap(a => a.Item2.map(_force))
			.toArray();

		/// <summary>
		/// Only Item1 of resultant_plot_values supplies the ruler value, while extractSpecialValues
		/// above uses every plot in Item2.
		/// </summary>
		protected override (NumericValue,NumericValue)? extractRulerValue(
			horizontal_pointer_results? update
		) => (update?.resultant_plot_values)
			.map(a => _force(a.Item1));
	}
}
