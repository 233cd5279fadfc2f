/*
 * Shows a flexure results summary with two rows: the maximum moment load (Mmax) and the allowable
 * flexural strength (Mn/Ωb). receiveProps reads the flexure load ratios from a diagrams update,
 * formats both moments through LimitUtils, and hides the card or the max row when there is nothing
 * to show.
 */
using Android.Runtime;
using jalrofen.config;
using jalrofen.drawing;
using jalrofen.view;
using jalrofen.apps.nls;
using jalrofen.apps.view;
using ixtaro.numerics;
using ixsavo.model.calculation;
using jalrofen.app;
using System.Diagnostics.CodeAnalysis;
using ixtaro.drawing.structuredtext;
using ixsavo.view.design.numpad;
using ixsavo.view.design.controller;
using ixtaro.strings;
using ixsavo.view.min.diagrams;
using ixsavo.view.min.plot;
using ixsavo.view.min.diagrams.model;
using ixsavo.view.crosssections.summary;

namespace ixsavo.view.design.cards
{
	internal class FlexureResultsCard : ResultsCard
	{
        private DetailsPropertyView allowed;
        private DetailsPropertyView max;

		public override void create()
		{
			base.create();
            this.allowed = new DetailsPropertyView
			{
                symbol = new SubscriptedTextRatio {
                    Numerator = new SubscriptedText { Text = "M", Subscript = "n", },
                    Denominator = new SubscriptedText { Text = "Ω", Subscript = "b", },
                },
                description = nl.strings / ixtaro.strings.deflection_moment.allowable_flexural_strength,
                leftColumnWidth = this.leftColumnWidth,
			};
			this.max = new DetailsPropertyView
			{
        		symbol = new SubscriptedText { Text = "M", Subscript = "max", },
        		description = nl.strings / ixtaro.strings.deflection_moment.maximum_moment_load,
        		leftColumnWidth = this.leftColumnWidth,
			};
            // The max row is stacked above the allowable row.
            this.layoutChildren = new IPortableView[] { max, allowed };
            addSubviews(this.layoutChildren);
        }

        public void receiveProps(diagrams_update update)
        {
            // loadRatios may be absent, so limitingResults and every value read from it can be
            // null.
            flexure_limiting_ratio_values? limitingResults = update.results.loadRatios?.flexure;
            this.max.caption = LimitUtils.format(this.controller,
                                                 limitingResults?.maxAbsolute,
                                                 "moment");
            this.allowed.caption = LimitUtils.format(this.controller,
                                                     limitingResults?.allowed,
                                                     "moment");
            // With no allowable strength there is nothing to compare against, so the entire card
            // is hidden.
            this.hide = (limitingResults?.allowed == null);
            // A zero maximum moment hides only its own row; the allowable row stays visible.
            this.max.hide = limitingResults?.maxAbsolute.isZero();

            invalidateThisAndChildren();
        }

	}
}
