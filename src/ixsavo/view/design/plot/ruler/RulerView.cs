/*
 * Lays out and draws the ruler's two editable position labels and its line markers through a
 * LengthLabelLayoutView. layout fixes the frame and the top of the label row; layoutDuringDraw
 * then records the ruler's screen x and positions the labels; draw renders the markers and the
 * labels. getHitRegion returns a band around the ruler's x for touch hits.
 */
using jalrofen.drawing;
using jalrofen;
using jalrofen.vectors;
using ixsavo.view.app;
using ixsavo.view.min.plot;
using ixsavo.view.min;
using ixsavo.view.beam;
using static jalrofen.util.collections.SystemCollectionsExtensions;
using ixtaro.numerics;
using static ixtaro.numerics.ValueWithUnitsExtensions;
using static jalrofen.app.Presentation;
using static ixsavo.view.app.ShafterPresentation;
using jalrofen.utils;

namespace ixsavo.view.design.plot.ruler
{
    class RulerView
    {
        public rectangle frame;
        public double rowHeight => jalrofen.app.Presentation.Current.RowHeight;
        double lengthLabelsTop;

        double selectedLabelHeight => ShafterPresentation.Current.SqueezedRowHeight;
        internal readonly LengthLabelLayoutView lengthLabelLayoutView = new LengthLabelLayoutView();

        public RulerPseudoModel rulerModel { get; set; }
        public RulerEditLabelController
                            leftPositionLabelController { get; set; }
        public RulerEditLabelController
                            rightPositionLabelController { get; set; }
        public double rulerScreenLocation { get; set; }

        /// <summary>
        /// Half the width of the hit band: one row height on each side of the ruler.
        /// </summary>
        double stickyRadius => ShafterPresentation.Current.RowHeight;

        public void draw(IGraphics g)
        {
            lengthLabelLayoutView.drawLineMarkers(g);

            foreach (var controller in getPositionMarkers())
            {
                // Labels that are null are skipped.
                controller.Label?.draw(g);
            }
        }

        public void layout(rectangle frame)
        {
            this.frame = frame;
            var marginHalf = jalrofen.app.Presentation.Current.MarginHalf;

            // Labels are bottom-aligned half a margin above the end of the frame's first row: a
            // top of 0, a row of 44, a half margin of 4 and a label height of 30 put them at 10.
            lengthLabelsTop = frame.Top + rowHeight - marginHalf - selectedLabelHeight;
        }

        public void layoutDuringDraw(
                            IG graphicsFactory,
                            double xSpan,
                            ISelectableController preSelection, ISelectableController selection, 
                            jalrofen.app.number_display_formatting notation, double x, bool enableRulerLabels)
        {
            // Stored for getHitRegion.
            rulerScreenLocation = x;

            // With ruler labels disabled, an empty array is passed instead of the two controllers.
            lengthLabelLayoutView.layout(graphicsFactory,
                                         xSpan, lengthLabelsTop, frame.Left, 
                                         frame.Width,
                                         selectedLabelHeight, 
                                         enableRulerLabels ?
                                                 getPositionMarkers() : new IBindableLabelController[0],
                                         true,
                                         preSelection, selection, notation);
        }

        public rectangle getHitRegion()
        {
            // A ruler at x 200 with a radius of 44 is hit from 156 to 244, across the full height
            // of the frame.
            return rectangle.ofPoints(
                Vector.ofValues(rulerScreenLocation - stickyRadius, this.frame.Top),
                Vector.ofValues(rulerScreenLocation + stickyRadius, this.frame.Bottom)
            );
        }

        /// <summary>
        /// The order is always left, then right.
        /// </summary>
        public BindableLabelController[] getPositionMarkers()
            => new BindableLabelController[]
                {
                    leftPositionLabelController,
                    rightPositionLabelController
                };
    }
}
