/*
 * Draws each frame node as a support symbol. Its shape shows which translations and which rotation
 * the node restrains, and its colors show drag, hover, selection and preselection. drawSupports
 * picks the colors per node and passes them to drawSupport. drawSupport converts the node location
 * to screen space, sizes the symbol from the world-to-screen scale through calculateSize, and
 * builds it from filled rounded rectangles and ellipses that may be outlined. The public rectangle
 * helpers return the same bar geometry that is used for drawing.
 */
using System;
using jalrofen.drawing;
using jalrofen.util.collections;
using jalrofen.vectors;
using System.Linq;
using frame.model.file;
using ixtaro.numerics;
using jalrofen.config;
using Newtonsoft.Json.Linq;
using jalrofen.app;

namespace frame.view.editor.render {
      internal static class SupportRender {
          /// <summary>
          /// World length of a support symbol before calculateSize applies its screen cap.
          /// </summary>
          private const double supportSizeInMeters = 0.4;

          /// <summary>
          /// Share of the support size taken by the inner pin mark; it is halved again to get a
          /// half-extent.
          /// </summary>
          public const double nodeSizeFraction = 0.5;

          public static double calculateSupportSize(Matrix worldToScreen){
            return calculateSize(supportSizeInMeters, worldToScreen);
          }

          public static double calculateSize(double size, Matrix worldToScreen){
            // Transforming the origin too and subtracting it cancels the translation, leaving only
            // the scaled length along X.
            var referencePx = (Vector.ofValues(0.1, 0, 0) * worldToScreen - Vector.ofValues(0, 0, 0) * worldToScreen).Magnitude;
            var sizePx = (Vector.ofValues(size, 0, 0) * worldToScreen - Vector.ofValues(0, 0, 0) * worldToScreen).Magnitude;
            // Limit the scale so that a tenth of a meter spans at most half the row height
            return Math.Min(referencePx, 0.5 * Presentation.Current.RowHeight) / referencePx * sizePx;
          }

          /// <summary>
          /// state pairs the selection (Item1) with the dragging state (Item2). intensity is
          /// applied to both fill and background through modulateAlpha. When drawBorder is false,
          /// no outline color is passed at all.
          /// </summary>
          public static void drawSupports(IGraphics g, FrameViewModel model, Matrix worldToScreen, (frame.view.editor.view.SelectionState, frame.view.editor.view.DraggingState) state, double intensity, bool drawBorder) {
            model.frame.nodes.forEach((node) => {
                var isDragged = state.Item2.draggingNode == node.id;
                var isSelected = state.Item1.selected == node.id;
                var isPreselected = state.Item1.preSelected == node.id;
                var isHovered = state.Item2.hover == node.id;
                var _background = ixsavo.view.app.ShafterPresentation.Current.lightThemeAlpha.solidBackground;
                // Priority runs dragging, hover, selected, preselected, then default. Hover and
                // preselect get no outline, and the background is the same in every case.
                var (supportColor, backgroundColor, borderColor) = (isDragged, isHovered, isSelected, isPreselected) switch {
                    (true, _, _, _) => (FrameStyles.nodeDraggingColor, _background, FrameStyles.nodeDraggingColor),
                    (false, true, _, _) => (FrameStyles.nodeOverlapColor, _background, null as color?),
                    (false, false, true, _) => (FrameStyles.supportSelectedColor, _background, FrameStyles.supportSelectedOutlineColor),
                    (false, false, false, true) => (FrameStyles.nodePreselectColor, _background, null as color?),
                    (false, false, false, false) => (FrameStyles.supportColor, _background, FrameStyles.supportOutlineColor),
                };
                drawSupport(g, worldToScreen, node, supportColor.modulateAlpha(intensity), backgroundColor.modulateAlpha(intensity), drawBorder ? borderColor : null);
            });
        }

        static void drawSupport(IGraphics g, Matrix worldToScreen, frame_node node, color supportColor, color backgroundColor, color? borderColor){
            var screenPt = RenderUtils.toScreen(worldToScreen, node.location);
            var supportSize = calculateSupportSize(worldToScreen);
            // Half-extent of the inner mark, one pixel inside a quarter of the support size; for
            // example, supportSize 48 gives 48*0.5/2-1 = 11.
            var pinRadius = supportSize * nodeSizeFraction / 2 - 1.0;
            // The rounding is capped at 30% of the pin size so it stays small next to the inner
            // mark.
            var cornerRadius = Math.Min(Presentation.Current.CornerRadius, 0.3 * pinRadius);

            // Both translations are restrained, so the node gets a full square of half-extent
            // supportSize/2 with an inner mark on top. The early return keeps the shared centre
            // mark below from being drawn over it.
            if (node.constraintX && node.constraintY){
                fillOutlineRoundedRectangle(g, supportColor, borderColor,
                            rectangle.around(screenPt, supportSize / 2),
                            cornerRadius);

                if (node.rotationConstraintZ){
                    // The inner mark is stroked in the border color, or in the background color
                    // when there is no border, so it stands out against the filled square. The
                    // mark is square when rotation is fixed, otherwise round.
                    g.DrawRoundedRectangle((borderColor ?? backgroundColor).asPen(),
                                            rectangle.around(screenPt, pinRadius),
                                            cornerRadius);
                }else{
                    g.DrawEllipse((borderColor ?? backgroundColor).asPen(),
                                            rectangle.around(screenPt, supportSize * nodeSizeFraction / 2 - 1));
                }
                return;
            }else if (node.constraintX && !node.constraintY){
                drawConstraintX(g, supportColor, borderColor, screenPt, supportSize, cornerRadius);
            }else if (!node.constraintX && node.constraintY){
                drawConstraintY(g, supportColor, borderColor, screenPt, supportSize, cornerRadius);
            }

            // The centre mark has half-extent supportSize/4 - 1: a rounded square when rotation is
            // fixed, otherwise a circle.
            if (node.rotationConstraintZ){
                drawConstraintZ(g, supportColor, borderColor, screenPt, supportSize, cornerRadius);
            }else{
                fillOutlineEllipse(g, supportColor, borderColor,
                            rectangle.around(screenPt, supportSize / 4 - 1));
            }
        }

        public static void drawConstraintX(IGraphics g, color supportColor, color? stroke, Vector screenPt, double supportSize, double cornerRadius){
            var (rect1, rect2) = constraintXRectangles(screenPt, supportSize);
            fillOutlineRoundedRectangle(g, supportColor, stroke, rect1, cornerRadius);
            fillOutlineRoundedRectangle(g, supportColor, stroke, rect2, cornerRadius);
        }

        /// <summary>
        /// Two bars, each a quarter of the size wide and the full size tall, are centred 3/8 of the
        /// size left and right. For size 48, that gives 12-by-48 bars centred at ±18, spanning 12
        /// to 24 px out, so their outer edges meet the full support's half-extent.
        /// </summary>
        public static (rectangle rect1, rectangle rect2) constraintXRectangles(Vector screenPt, double supportSize){
            var rect1 = rectangle.atCenterWithSize(screenPt
                    - Vector.ofValues(supportSize * 3/8, 0)
                    , Vector.ofValues(supportSize / 4, supportSize));
            var rect2 = rectangle.atCenterWithSize(screenPt
                    + Vector.ofValues(supportSize * 3/8, 0)
                    , Vector.ofValues(supportSize / 4, supportSize));
            return (rect1, rect2);
        }

        public static void drawConstraintY(IGraphics g, color supportColor, color? stroke, Vector screenPt, double supportSize, double cornerRadius){
            var (rect1, rect2) = constraintYRectangles(screenPt, supportSize);
            fillOutlineRoundedRectangle(g, supportColor, stroke, rect1, cornerRadius);
            fillOutlineRoundedRectangle(g, supportColor, stroke, rect2, cornerRadius);
        }

        /// <summary>
        /// Same layout as constraintXRectangles but turned: full-width bars offset up and down on
        /// the screen Y axis.
        /// </summary>
        public static (rectangle rect1, rectangle rect2) constraintYRectangles(Vector screenPt, double supportSize){
            var rect1 = rectangle.atCenterWithSize(screenPt
                    - Vector.ofValues(0, supportSize * 3/8)
                    , Vector.ofValues(supportSize, supportSize / 4));
            var rect2 = rectangle.atCenterWithSize(screenPt
                    + Vector.ofValues(0, supportSize * 3/8)
                    , Vector.ofValues(supportSize, supportSize / 4));
            return (rect1, rect2);
        }

        /// <summary>
        /// Same rectangle as the circular centre mark, drawn with rounded corners to show the
        /// rotation restraint.
        /// </summary>
        public static void drawConstraintZ(IGraphics g, color supportColor, color? stroke, Vector screenPt, double supportSize, double cornerRadius){
            fillOutlineRoundedRectangle(g, supportColor, stroke,
                            rectangle.around(screenPt, supportSize / 4 - 1),
                            cornerRadius);
        }

        /// <summary>
        /// The fill is always drawn first; the 1-pixel outline follows only when stroke has a
        /// value, so it lies on top of the fill.
        /// </summary>
        static void fillOutlineRoundedRectangle(IGraphics g, color fill, color? stroke, rectangle rect, double radius){
            var strokeThickness = 1;
            g.FillRoundedRectangle(fill.asBrush(),
                                    rect, radius);
            stroke.forEach((color) =>
                    g.DrawRoundedRectangle(color.asPen().withThickness(strokeThickness),
                                    rect,
                                    radius));
        }

        /// <summary>
        /// Ellipse version of the rounded-rectangle helper, with the same order of fill first, then
        /// the optional 1-pixel outline.
        /// </summary>
        static void fillOutlineEllipse(IGraphics g, color fill, color? stroke, rectangle rect){
            var strokeThickness = 1;
            g.FillEllipse(fill.asBrush(),
                                    rect);
            stroke.forEach((color) =>
                    g.DrawEllipse(color.asPen().withThickness(strokeThickness),
                                    rect));
        }
      }
}
