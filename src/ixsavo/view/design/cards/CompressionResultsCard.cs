/*
 * Shows two computed compression results: the allowable compressive strength Pn/Ωc and the maximum
 * compressive load. receiveProps formats both as forces from a diagrams update. It hides the whole
 * card when the compression limit has no allowed breakdown, and hides the maximum-load row when
 * that load is zero.
 */
using jalrofen.apps;
using jalrofen.config;
using jalrofen.core.config;
using jalrofen.drawing;
using jalrofen.vectors;
using jalrofen.view;
using ixtaro.drawing;
using ixtaro.drawing.structuredtext;
using ixtaro.strings;
using ixsavo.view.app;
using ixsavo.view.crosssections.summary;
using ixsavo.view.design.cards;
using ixsavo.view.design.controller;
using ixsavo.view.min.plot;
using ixsavo.view.min.diagrams;
using drawing = jalrofen.drawing;
using strings = ixtaro.strings.deflection_axial_force;
using jalrofen.apps.nls;
using ixtaro.numerics;
using ixsavo.limitchecks;
using ixsavo.view.design.numpad;
using ixsavo.view.min.diagrams.model;
using ixsavo.view.numpad;

namespace ixsavo.view.design.cards
{
	class CompressionResultsCard : ResultsCard
	{
		private DetailsPropertyView allowedCompression;
		private DetailsPropertyView maxCompresion;

		public override void create()
		{
			base.create();

			allowedCompression = new DetailsPropertyView
			{
				symbol = new SubscriptedTextRatio
				{
					Numerator = new SubscriptedText { Text = "P", Subscript = "n" },
					Denominator = new SubscriptedText { Text = "Ω", Subscript = "c" },
				},
				description = nl.strings / strings.allowable_compressive_strength,
				leftColumnWidth = leftColumnWidth
			};

			maxCompresion = new DetailsPropertyView
			{
				symbol = new SubscriptedText { Text = "P", Subscript = "max" },
				description = nl.strings / strings.maximum_compressive_load,
				leftColumnWidth = leftColumnWidth
			};

			// The maximum load is listed above the allowable strength.
			layoutChildren = new IPortableView[] { maxCompresion, allowedCompression };
			addSubviews(layoutChildren);

		}
		public void receiveProps(diagrams_update update)
		{
			var limit = update.results.limitPlots?.compressionLimit;
			// limit may be null here, in which case null is passed on to the formatter.
			allowedCompression.caption = LimitUtils.format(controller, limit?.allowed, "force");

			var ratios = update.results.loadRatios?.compressive;
			maxCompresion.caption = LimitUtils.format(controller, ratios?.maxAbsolute, "force");

			// Visibility depends on allowedBreakdown, not on allowed, so the card can be hidden
			// even when an allowed value exists.
			this.hide = (limit?.allowedBreakdown == null);
			// A zero maximum load hides only its own row; the allowable strength stays visible.
			maxCompresion.hide = ratios?.maxAbsolute.isZero();
			invalidateThisAndChildren();
		}
	}
}
