/*
 * Shows two read-only result rows for shear: the maximum shear load Vmax and the allowable
 * strength Vn/Ωv. receiveProps fills both from a diagrams update, formatting them as forces. It
 * hides the whole card when there is no allowed breakdown and hides the Vmax row when the maximum
 * is zero.
 */
using jalrofen.view;
using drawing = ixtaro.drawing;
using strings = ixtaro.strings;
using nls = jalrofen.apps.nls.nl;

namespace ixsavo.view.design.cards;

class ShearResultsCard : ResultsCard
{
	crosssections.summary.DetailsPropertyView allowed;
	crosssections.summary.DetailsPropertyView max;

	public override void create()
	{
		base.create();

		allowed = new crosssections.summary.DetailsPropertyView
		{
			symbol = new drawing.structuredtext.SubscriptedTextRatio
			{
				Numerator = new drawing.structuredtext.SubscriptedText { Text = "V", Subscript = "n" },
				Denominator = new drawing.structuredtext.SubscriptedText { Text = "Ω", Subscript = "v" },
			},
			description = nls.strings / strings.deflection_shear_force.allowable_shear_strength,
			leftColumnWidth = leftColumnWidth,
		};

		max = new crosssections.summary.DetailsPropertyView
		{
			symbol = new drawing.structuredtext.SubscriptedText { Text = "V", Subscript = "max" },
			description = nls.strings / strings.deflection_shear_force.maximum_shear_load,
			leftColumnWidth = leftColumnWidth,
		};

		// Vmax is listed before the allowable strength.
		layoutChildren = new IPortableView []
		{
			max,
			allowed,
		};
		addSubviews( layoutChildren );
	}

	public void receiveProps( min.plot.diagrams_update update )
	{
		var shear = update.results.limitPlots?.shearLimit;

		allowed.caption = min.diagrams.LimitUtils.format( controller, shear?.allowed, "force" );

		var ratio = update.results.loadRatios?.shear;
		max.caption = min.diagrams.LimitUtils.format( controller, ratio?.maxAbsolute, "force" );

		// The card is hidden when either the shear limit or its allowedBreakdown is missing.
		hide = shear?.allowedBreakdown == null;

		// A maximum absolute load of zero hides just the Vmax row while the allowable row stays
		// visible.
		max.hide = ratio?.maxAbsolute.isZero();

		invalidateThisAndChildren();
	}
}
