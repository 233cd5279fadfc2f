/*
 * Draws the ruler strip under the plots from its view model: a highlighted line between the
 * interpolated left and right positions, mapped to screen x by the diagrams view, with a label at
 * each end. In absolute-scale mode it first draws a full-width dimension line with the outermost
 * labels and centers the caption in the space left of the frame. Otherwise the caption is
 * right-aligned just before the highlighted line's left end. Nothing is drawn while the model is
 * null.
 */
using jalrofen.drawing;
using jalrofen.view;
using ixsavo.view.app;
using ixsavo.view.beam;
using ixsavo.view.design.diagrams;
using ixsavo.view.design.plot;

using static jalrofen.drawing.GraphicsExtensions;
using static jalrofen.drawing.ColorExtensions;
using static ixsavo.view.app.ShafterPresentation;
namespace ixsavo.view.design.plot.bottomruler
{
    class PlotsBottomRulerView
    {
        public rectangle frame;
        public PlotsBottomRulerViewModel model;

        public void draw(IGraphics g, DiagramsView view)
        {
            if (model == null)
                return;

            // Every line and label is anchored to the frame's vertical center.
            var centerLine = frame.Center.Y;

            var left = frame.Left;
            var right = frame.Right;

            var lightTheme = ShafterPresentation.Current.lightThemeAlpha;
            var font = Current.SmallFont;
            var labelBrush = Current.foreground50.asBrush();

            var fiveScaled = Current.fiveScaled;

            if (model.displayAboluteScale)
            {
                var simpleLine = new LineMarker()
                {
                    y = centerLine,
                    x1 = left,
                    x2 = right,
                    pen = new Pen()
                    {
                        Color = ShafterPresentation.Current.dimensionLineColor,
                        Width = 1
                    }
                };
                simpleLine.draw(g);
                // The outer labels sit five scaled units to the right of each end, so the right
                // one falls past the frame's right edge.
                g.DrawString(model.leftMostLabel, font, labelBrush, left + fiveScaled, centerLine);
                g.DrawString(model.rightMostLabel, font, labelBrush, right + fiveScaled, centerLine);

                // Centered at half of frame.Left, midway between x 0 and the frame; a frame at
                // left 80 puts the caption at 40.
                g.DrawCenterCenterAlignedString(
                        model.leftCaption, ShafterPresentation.Current.plotAxisCaptionFont, lightTheme.none.foreground.asBrush(),
                        0.5 * left, centerLine);
            }

            // The interpolated positions are in diagram units and need the view's mapping; this
            // part is drawn in both modes, on top of the absolute line when that is shown.
            var interpolatedWindowLeft = view.toScreenCoordinates(model.interpolatedLeft);
            var interpolatedWindowRight = view.toScreenCoordinates(model.interpolatedRight);
            {
                var simpleLine = new LineMarker()
                {
                    y = centerLine,
                    x1 = interpolatedWindowLeft,
                    x2 = interpolatedWindowRight,
                    pen = new Pen()
                    {
                        Color = Current.SelectedBackground,
                        Width = 1
                    }
                };
                simpleLine.draw(g);

                // These labels are top-left aligned, so they hang below the center line instead of
                // sitting on it.
                g.DrawTopLeftAlignedString(model.leftLabel, font, labelBrush, interpolatedWindowLeft + fiveScaled, centerLine);
                g.DrawTopLeftAlignedString(model.rightLabel, font, labelBrush, interpolatedWindowRight + fiveScaled, centerLine);

                if (!model.displayAboluteScale)
                {
                    // The caption ends half a margin short of the highlighted line's left end.
                    g.DrawCenterRightAlignedString(
                            model.leftCaption, ShafterPresentation.Current.plotAxisCaptionFont, lightTheme.none.foreground.asBrush(),
                            interpolatedWindowLeft - Current.MarginHalf, centerLine);
                }

            }
        }
    }
}
