/*
 * Defines two card bases that arrange each card's layoutChildren in a single horizontally centred
 * column, starting below the top padding. Each one narrows the column by a margin on both sides: a
 * fixed margin in multi-column mode, otherwise a margin based on row height. Results cards also
 * skip painting the base card unless in multi-column mode.
 */
using System;
using Android.Runtime;
using jalrofen.config;
using jalrofen.drawing;
using jalrofen.view;
using jalrofen.app;
using jalrofen.apps.view;
using ixtaro.numerics;
using ixsavo.model.calculation;
using ixsavo.view.components;
using System.Diagnostics.CodeAnalysis;
using ixsavo.model.limits;
using ixsavo.view.design.controller;
using jalrofen.vectors;

namespace ixsavo.view.design.cards
{
    /// <summary>
    /// Base for limit input cards such as FlexureCard, which add their views to layoutChildren in
    /// create.
    /// </summary>
    internal class LimitsInputCard : Card
	{
        public override void LayoutSubviews()
        {
            base.LayoutSubviews();

            rectangle bnds = this.frame.OfSameSize();
            double labelHeight = Presentation.Current.RowHeight;
            // The single-column margin is 1.5 rows; for example, a width of 400 and a row height
            // of 40 give a margin of 60, a column 280 wide, and an xPos of 60.
            double margin = this.isMultiColumn ? Presentation.Current.Margin
                                               : 1.5 * Presentation.Current.RowHeight;
            Vector desiredSize = Vector.ofValues(
                                    bnds.Width - 2 * margin,
                                    labelHeight)
                               .Rounded;
            double xPos = Math.Round(0.5 * (bnds.Width - desiredSize.X));

            // A null layoutChildren is treated as empty, so a card that has not yet run create
            // lays out nothing.
            VerticalStackLayout.layout(this.layoutChildren ?? Array.Empty<IPortableView>(),
                                       (xPos, this.padding.top),
                                       desiredSize.X, 0);
        }
    }

    internal class ResultsCard : Card
    {
        public override void LayoutSubviews()
        {
            base.LayoutSubviews();

            rectangle bnds = this.frame.OfSameSize();
            double labelHeight = Presentation.Current.RowHeight;
            // Results cards use a narrower single-column margin of half a row, so their content
            // spans more of the card.
            double margin = this.isMultiColumn ? Presentation.Current.Margin
                                               : 0.5 * Presentation.Current.RowHeight;
            Vector desiredSize = Vector.ofValues(
                                    bnds.Width - 2 * margin,
                                    labelHeight)
                               .Rounded;
            double xPos = Math.Round(0.5 * (bnds.Width - desiredSize.X));
            VerticalStackLayout.layout(this.layoutChildren ?? Array.Empty<IPortableView>(),
                                       (xPos, this.padding.top),
                                       desiredSize.X, 0);
        }

        public override void paint(IGraphics g)
        {
            // In single-column mode the base card painting is skipped, so only the child views are
            // drawn.
            if (this.isMultiColumn) base.paint(g);
        }
    }
}
