/*
 * Menu button that draws a caption with optional left and right icon glyphs on top of
 * `PortableButton`'s hover styling. Each icon reserves a slot one row height wide, or its measured
 * width when `autoIconWidth` is set, plus `spacing`. The caption uses the remaining width and is
 * either centred there or left-aligned after the left slot. By default only the highlighted style
 * adds a background colour.
 */
using jalrofen.drawing;
using jalrofen.vectors;
using jalrofen.app;
using jalrofen.utils;

namespace jalrofen.view
{
    internal class MenuButton : PortableButton
    {
        public double paddingH { get; set; } = Presentation.Current.Margin;

        public string Caption { get; set; }
        public string leftIcon { get; set; }
        public string rightIcon { get; set; }
        public bool centered { get; set; }
        public bool autoIconWidth { get; set; }
        public double spacing { get; set; }
        public MenuButton()
        {
            NormalStyle = new jalrofen.config.stylesheet() {
                ForegroundColor = Presentation.Current.Foreground,
                SoftForegroundColor = Presentation.Current.foreground75,
                Font = Presentation.Current.MediumFont,
            };
            HighlightedStyle = new jalrofen.config.stylesheet() {
                BackgroundColor = Presentation.Current.foreground75,
            };
        }
        protected override void drawBackgroundHandler(IGraphics g)
        {
            var frame = renderFrame;
            // With no radius the background is a plain rectangle; unlike the base class, it fills
            // the whole `renderFrame` with no padding inset.
            double radius = CurrentStyle.cornerRadius ?? 0;
            if (CurrentStyle.BackgroundColor != null)
                g.FillRoundedRectangle(new SolidBrush(CurrentStyle.BackgroundColor.Value), frame, radius);
            if (CurrentStyle.Border != null)
                g.DrawRoundedRectangle(CurrentStyle.Border, frame, radius);
        }
        protected override void drawForegroundHandler(IGraphics g)
        {
            var fgColor = CurrentStyle.ForegroundColor ?? colors.Transparent;
            var rect = this.frame.OfSameSize();
            var renderRect = this.renderFrame;
            var iconFont = Presentation.Current.XLargeFontAwesomeFont;
            // E.g. row height 44 and spacing 4 give a 48-wide slot without `autoIconWidth`.
            var leftWidth = leftIcon != null ? (autoIconWidth ? g.MeasureString(leftIcon, iconFont).Width + spacing: Presentation.Current.RowHeight + spacing) : 0;
            var rightWidth = rightIcon != null ? (autoIconWidth ? g.MeasureString(rightIcon, iconFont).Width + spacing : Presentation.Current.RowHeight + spacing) : 0;
            var textSize = Vector.ofValues(renderRect.Width - leftWidth - rightWidth, renderRect.Height);
            // The font is fitted to the width left after both icon slots, e.g. 300 - 48 - 48 =
            // 204.
            var selectedFont = CurrentStyle.Font.Fitted(Caption, textSize);
            if (Caption != null)
            {
                if (centered)
                {
                    // The centre x is `paddingH` plus the left slot plus half the text width.
                    g.DrawCenterCenterAlignedString(Caption, selectedFont, new SolidBrush(fgColor), paddingH + leftWidth + 0.5 * textSize.X, 0.5 * rect.Height);
                }
                else
                {
                    g.DrawCenterLeftAlignedString(Caption, selectedFont, new SolidBrush(fgColor), paddingH + leftWidth, 0.5 * rect.Height);
                }
            }
            var iconColor = fgColor;
            if (leftIcon != null)
            {
                var size = g.MeasureString(leftIcon, iconFont);
                // The glyph is centred in the left slot after `paddingH`; its vertical argument is
                // the view's middle plus half the glyph height.
                g.DrawString(leftIcon, iconFont, new SolidBrush(iconColor), paddingH + 0.5 * leftWidth - 0.5 * size.X, rect.Y + 0.5 * (rect.Height + size.Y));
            }
            if (rightIcon != null)
            {
                var size = g.MeasureString(rightIcon, iconFont);
                // Mirrors the left icon, measured from the right edge.
                g.DrawString(rightIcon, iconFont, new SolidBrush(iconColor), rect.Right - paddingH - 0.5 * rightWidth - 0.5 * size.X, rect.Y + 0.5 * (rect.Height + size.Y));
            }
        }
    }
}
