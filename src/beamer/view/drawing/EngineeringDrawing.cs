using System;
using beamer.common.render;

using jalrofen.drawing;
using jalrofen.utils;
using jalrofen.vectors;

namespace beamer.view.drawing
{
    internal static class EngineeringDrawing
    {

        //this is the best method of measuring a label. The size it returns accounts for paddings.
        public static size MeasureLabelPrecise(IG ig, string str, label_settings labelSettings)
        {
            // The measurement covers only the text, so both paddings are added to each dimension.
            // For example, text measuring 40×12 with PaddingX 3 and PaddingY 2 gives 46×16.
            var value = ig.CreateScratchGraphics().MeasureString(str, labelSettings.Font);
            value.Width = value.Width + 2 * labelSettings.PaddingX;
            value.Height = value.Height + 2 * labelSettings.PaddingY;
            return value;
        }

        /// <summary>
        /// Given a single coordinate `x` of an origin, and the maximum and minimum ends of an axis, safely keep the
        /// visibility of a prospective centered label in the given size bounds. Mutates the x value in-place 
        /// </summary>
        public static void adjustCenteredLabelLocation(ref double x, double labelSize, double minX, double maxX)
        {
            // left and right bound the label's center, which keeps each half of the label inside
            // [minX, maxX]. With minX 0, maxX 100 and labelSize 20, the center must stay within
            // [10, 90].
            double halfLabelSize = 0.5 * labelSize;
            double left = minX + halfLabelSize;
            double right = maxX - halfLabelSize;

            //Handles too-large labels.
            if (left > right)
                left = right = 0.5 * (left + right);

            // If the label is wider than the range, left and right were both set to the midpoint,
            // so x is forced there. With a range of 0..100 and a size of 120, left is 60 and right
            // is 40, so both become 50.
            x = MathUtils.clamp(x, left, right);
        }


        /// <summary>
        /// Render a label derived from the provided parameters, calculating spacing intelligently.
        /// More important things(like size computations) to create the object are already done and won't be done here.
        /// </summary>
        public static void DrawLabel(IGraphics g, string str, Vector location, label_settings labelSettings,
                                     Vector labelSize, System.Action<IGraphics, label_settings, Vector, Vector> rightIconRenderingDelegate = null)
        {
            // labelSize is the total size including padding, as MeasureLabelPrecise returns it.
            DrawLabel(g, new label_render_info { text = new ixtaro.drawing.structuredtext.SubscriptedText { Text = str }, location = location, labelSettings = labelSettings, totalSize = labelSize }, rightIconRenderingDelegate);
        }

        public static void DrawLabel(IGraphics g, label_render_info label,
                                     System.Action<IGraphics, label_settings, Vector, Vector> rightIconRenderingDelegate = null)
        {
            var str = label.text;
            var labelSettings = label.labelSettings;
            var labelSize = label.totalSize;
            // actualTextSpan is the text area: the total size minus padding on both sides of each
            // axis.
            var actualTextSpan = labelSize - (2 * labelSettings.PaddingX, 2 * labelSettings.PaddingY);

            // From here on, drawing uses label-local coordinates with the label's top-left corner
            // at 0,0. That is why the rectangles start at the origin.
            applyRenderTransform(g, label.location, labelSize, label.labelSettings.horizontalAlign, label.labelSettings.verticalAlign, label.labelSettings.textLine);
            if (labelSettings.Border != null)
                g.DrawRoundedRectangle(labelSettings.Border, 0, 0, Math.Round(labelSize.Xf), Math.Round(labelSize.Yf), labelSettings.cornerRadius);
            if (labelSettings.Background != null)
                g.FillRoundedRectangle(labelSettings.Background, 0, 0, Math.Round(labelSize.Xf), Math.Round(labelSize.Yf), labelSettings.cornerRadius);
            // The text's Y is the padding plus a full text height, which is the bottom of the text
            // area rather than its top.
            str.draw(g, labelSettings.Font, labelSettings.Foreground.asBrush(), new point(Math.Round(labelSettings.PaddingX), Math.Round(labelSettings.PaddingY + actualTextSpan.Y)));

            var sz = actualTextSpan.Y;
            // The icon is a square whose side equals the text height, placed just inside the right
            // padding. With width 100, PaddingX 4 and text height 12, it sits at x 84 and is
            // 12×12.
            rightIconRenderingDelegate?.Invoke(g, labelSettings, Vector.ofValues(labelSize.X - labelSettings.PaddingX - sz, labelSettings.PaddingY), Vector.ofValues(sz, sz));

            // This undoes the translations and rotation set by applyRenderTransform, so later
            // drawing on g is not shifted.
            g.ResetTransform();
        }

        /// <param name="pt"> a Vector designating where to translate to in device coordinates. </param>
        /// <param name="size"> a Vector denoting the "offset" for which shift(if any) to apply in relation to the `pt`.</param>
        public static void applyRenderTransform(IGraphics g, Vector pt, Vector size, label_settings.horizontal_alignment horizontal, label_settings.vertical_alignment vertical, Vector textLine)
        {
            // These offsets move the origin from the anchor point to the label's top-left corner.
            // Left and top alignment, the default case, need no shift.
            double getXOffset()
            {
                switch (horizontal)
                {
                    case label_settings.horizontal_alignment.center:
                        return -0.5 * size.X;
                    case label_settings.horizontal_alignment.right:
                        return -size.X;
                    default:
                        return 0f;
                }
            }
            double getYOffset()
            {
                switch (vertical)
                {
                    case label_settings.vertical_alignment.center:
                        return -0.5 * size.Y;
                    case label_settings.vertical_alignment.bottom:
                        return -size.Y;
                    default:
                        return 0;
                }
            }
            // The transform is stored before any change. DrawLabel undoes it when it finishes.
            g.StoreTransform();
            double diffX = getXOffset();
            double diffY = getYOffset();
            // The order matters. Translating to the anchor, then rotating, then applying the
            // alignment shift makes the label turn about its anchor point. Translations are
            // rounded to whole device units.
            g.TranslateTransform(Math.Round(pt.X), Math.Round(pt.Y));
            // A null or zero-length textLine leaves the label unrotated.
            if (!(textLine is null) && textLine.Magnitude > 0)
            {
                var angle = textLine.Angle;
                g.RotateTransform(angle);
            }
            g.TranslateTransform(Math.Round(diffX), Math.Round(diffY));
        }
    }
}
