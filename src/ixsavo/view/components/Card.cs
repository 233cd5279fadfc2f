/*
 * Card is a padded view whose minimum height comes from stacking its layoutChildren vertically,
 * and whose paint draws only a themed horizontal separator near its top edge. The static
 * drawSeparatorLine lets other views draw the same line, optionally at a chosen y.
 */
using ixsavo.view.design.controller;
using jalrofen.view;
using jalrofen.app;
using ixsavo.model;
using ixsavo.view.app;
using jalrofen.core.config;
using jalrofen.vectors;
using jalrofen.drawing;

using jalrofen.util.collections;
using jalrofen.utils;
using jalrofen.util;

namespace ixsavo.view.components
{
    class Card : APortableView
    {
        public BeamDesignViewController controller { get; set; }

        protected double leftColumnWidth = Presentation.Current.RowHeight;

        protected IPortableView[] layoutChildren { get; set; }
        
        public bool drawSeparator { get; set; } = true;

        public bool isMultiColumn { get; set; } = false;

        public override void style()
        {
            base.style();
            padding = new Padding(Presentation.Current.Margin);
        }

        public override double getMinimumHeight(double availableWidth)
        {
            // A null layoutChildren counts as an empty array, so a card with no children reports
            // only its vertical padding.
            var height = VerticalStackLayout.measureHeight(layoutChildren ?? [], availableWidth);
            return padding.Vertical + height;
        }

        /// <summary>
        /// Sealed, so subclasses cannot override the minimum size and can only change their height
        /// through getMinimumHeight.
        /// </summary>
        public sealed override Vector getMinimumSize()
        {
            return base.getMinimumSize();
        }

        public override void paint(IGraphics g)
        {
            var rect = this.frame.OfSameSize();
            if (!this.drawSeparator) return;
            Card.drawSeparatorLine(g, rect, isMultiColumn: this.isMultiColumn);
        }
        
        protected override void touchesEnded(touch_args args)
        {
            base.touchesEnded(args);
            // Focus is cleared after the base handling, so a tap on the card's own area drops
            // whatever input currently has focus.
            UIFrameworkUtils.clearAllFocus();
        }

        public static void drawSeparatorLine(
            IGraphics g, 
            rectangle frame,
            double? y = null,
            bool isMultiColumn = false)
        {
            // Multi-column cards draw the line from edge to edge; otherwise it is inset by
            // separatorPadding on both sides.
            var margin = isMultiColumn ? 0 : ShafterPresentation.Current.separatorPadding;

            var pen = ShafterPresentation.Current.separatorPen;

            var rect = frame.OfSameSize();
            // With no y given, the line sits half a pen width down so the whole stroke stays
            // inside the frame; e.g. a 2-unit pen is drawn at y = 1 and covers 0 to 2.
            var paddedY = y ?? 0.5 * pen.Width;

            g.DrawLine(
                pen,
                margin, 
                paddedY, 
                rect.Width - margin, 
                paddedY
            );
        }
    }

}
