/*
 * Supplies the app's look: palette colors, color scales, themes, pens, stylesheets and size values
 * derived from the base Presentation. Most getters build a new value on every read and check
 * darkMode at that moment, so results follow a theme switch without any cache to reset. Blue
 * shades start from blue1, feed the blue scale, and from there reach the themes, plot colors and
 * pens. Static members read ShafterPresentation.Current or Presentation.Current, so both slots
 * must be assigned before any style or size getter is used.
 */
using jalrofen.config;
using jalrofen.core.config;
using jalrofen.drawing;
using jalrofen.app;
using jalrofen.utils;
using Newtonsoft.Json;

namespace ixsavo.view.app
{
    internal class ShafterPresentation : Presentation
    {
        
        /// <summary>
        /// Fixed RGB tuples converted to color. blue1 and blue2 read the public entries.
        /// </summary>
        static private class blue_black_palette
        {
            
            public static readonly color celticBlue = (42, 106, 188);
            /// <summary>
            /// Differs from celticBlue only in its red channel (32 instead of 42) and is the
            /// dark-mode base of blue1.
            /// </summary>
            public static readonly color celticBlueMod = (32, 106, 188);
            public static readonly color cobaltBlue = (12, 83, 166);

            public static readonly color darkCerulean = (0, 61, 130);
            static readonly color coolBlack = (0, 47, 99);

            static readonly color chineseBlack = (20, 20, 20);
            
            
        }

        /// <summary>
        /// Declared with new, so it hides the base Current instead of replacing it. The static
        /// label styles read this slot, while other members read Presentation.Current.
        /// </summary>
        public static new ShafterPresentation Current { get; set; }

        public double panelWidthXSmall { get; } = 275;
        public double panelWidthSmall { get; } = 300;
        /// <summary>
        /// panelWidthLarge also sets largeEditorArea.
        /// </summary>
        public double panelWidthLarge { get; } = 350;
        
        public readonly color_scale black = new color_scale { center = LandaraPalette.LandaraBlack, left = colors.Black, right = colors.White };
        public readonly color_scale orange = new color_scale { center = LandaraPalette.LandaraOrange, left = colors.Black, right = colors.White };
        public readonly color_scale darkModeForeground = new color_scale { center = (230, 230, 230), left = colors.Black, right = colors.White };
        readonly color errorColor = LandaraPalette.LandaraRed;
        public readonly color warnColor = LandaraPalette.TriadOrange;
        /// <summary>
        /// A new scale is built around blue1 on each read, so the blue scale switches along with
        /// darkMode.
        /// </summary>
        public color_scale blue 
        {
            get 
            {
                return new color_scale
                {
                    center = blue1,
                    left = colors.Black,
                    right = colors.White
                };
            }
        }

        public color darkThemeBackground
        {
            get 
            {
                // A lighter or darker step along the black scale, not a separate palette color.
                return black.shifted(0.15);
            }
        }

        /// <summary>
        /// In light mode, mixes the brand blue with celticBlue at 0.5. In dark mode, celticBlueMod
        /// is mixed with white at 0.1.
        /// </summary>
        public color blue1 
        {
            get
            {
                if (!darkMode)
                    return LandaraPalette.LandaraBlue.blend(0.5, blue_black_palette.celticBlue);
                else
                    return blue_black_palette.celticBlueMod.blend(0.1, colors.White);
            }
        }

        public color blue2
        {
            get
            {
                return blue_black_palette.cobaltBlue;
            }
        }

        public double SqueezedRowHeight
        {
            // Half the base row height; for a RowHeight of 40, this gives 20.
            get { return 0.5 * RowHeight; }
        }

        public double separatorPadding
        {
            get
            {
                // Tied to Margin, so a margin change also changes separator spacing.
                return Margin;
            }
        }

        /// <summary>
        /// Serves both modes despite its name, because most slots pick their color from darkMode.
        /// The base font comes from Presentation.Current, not from this instance. Each read builds
        /// a whole new theme.
        /// </summary>
        public override theme lightThemeAlpha
        {
            get
            {
                theme result = new();
                result.baseStyle = new stylesheet { Font = Presentation.Current.MediumFont, cornerRadius = CornerRadius };
                result.iconStyle = new stylesheet { Font =  XLargeFontAwesomeFont };
                result.solidBackground  = darkMode ? darkModeBackground.center : white.center;
                result.none = new sub_theme { foreground = darkMode ? darkModeForeground.center : black.center};
                result.accent = new sub_theme { foreground = darkMode ? white.shifted(-0.25) : blue.center};
                result.error = new sub_theme { foreground = errorColor };
                result.warn = new sub_theme { foreground = warnColor };
                // The dark-mode background is a fixed gray at 0.75 alpha. The light-mode
                // background is a darkened blue mixed 0.8 with white, also at 0.75 alpha.
                result.clickable = new sub_theme { foreground = darkMode ? darkModeForeground.shifted(-0.3) : black.shifted(0.3), 
                    background = darkMode ? color.FromArgb(80, 80, 80).withAlpha(0.75) : blue.shifted(-0.1).blend(0.8, white.center).withAlpha(0.75) };
                result.highlighted = new sub_theme { foreground = darkMode ? blue.shifted(0.4) : blue.shifted(-0.2),
                    background = darkMode ? blue.shifted(0.1).withAlpha(0.1) :  blue.shifted(-0.1).withAlpha(0.25) };
                result.selected = new sub_theme { foreground = white.center, background = blue.center };
                result.selectedSubtle = new sub_theme { foreground = darkMode ? white.center : black.center,
                    background = blue.center.modulateAlpha(0.5) };
                result.selectedHighlighted = new sub_theme { foreground = white.center, background = blue.center.modulateAlpha(0.9) };
                result.subtle = new sub_theme { foreground = darkMode ? darkModeForeground.center.withAlpha(0.7) : black.center.withAlpha(0.7) };
                result.grayedOut = new sub_theme { foreground = darkMode ? darkModeForeground.center.modulateAlpha(0.4) : black.center.modulateAlpha(0.4) };
                return result;
            }
        }

        /// <summary>
        /// Only the clickable and grayedOut slots check darkMode directly; the other slots follow
        /// darkMode through the blue scale.
        /// </summary>
        public theme blueTheme
        {
            get
            {
                theme result = new();
                result.solidBackground = blue.shifted(-0.2);
                result.baseStyle = new stylesheet { Font = Presentation.Current.MediumFont,  cornerRadius = CornerRadius };
                result.iconStyle = new stylesheet { Font = XLargeFontAwesomeFont };
                result.none = new sub_theme { foreground = white.center, background = blue.center };
                result.accent = new sub_theme { foreground = white.shifted(0.1), background = colors.Transparent };
                result.clickable = new sub_theme { foreground = darkMode ? darkModeBackground.center : white.center, background = darkMode ? white.shifted(-0.25) : blue.shifted(0.05) };
                result.highlighted = new sub_theme { foreground = white.shifted(0.3), background = blue.shifted(0.3) };
                result.selected = new sub_theme { foreground = blue.shifted(-0.2), background = blue.shifted(0.5) };
                result.selectedHighlighted = new sub_theme { foreground = white.center, background = blue.shifted(0.3).modulateAlpha(0.9) };
                result.subtle = new sub_theme { foreground = white.shifted(0.4), background = blue.center };
                result.grayedOut = new sub_theme { foreground = darkMode ? darkModeForeground.center.modulateAlpha(0.4) : black.center.modulateAlpha(0.3) };
                return result;
            }
        }
        /// <summary>
        /// Sets fewer slots than lightThemeAlpha (no clickable, error, warn or selectedSubtle), and
        /// its base style has no corner radius.
        /// </summary>
        public theme darkThemeAlpha
        {
            get
            {
                theme result = new();
                result.baseStyle = new stylesheet { Font = Presentation.Current.MediumFont };
                result.iconStyle = new stylesheet { Font = XLargeFontAwesomeFont };
                result.solidBackground = blue.center;
                result.none = new sub_theme { foreground = white.center };
                result.accent = new sub_theme { foreground = white.center.modulateAlpha(0.7) };
                result.highlighted = new sub_theme { foreground = white.center.modulateAlpha(0.6), background = white.center.modulateAlpha(0.2) };
                result.selected = new sub_theme { foreground = white.center.modulateAlpha(0.5), background = orange.center };
                result.subtle = new sub_theme { foreground = white.center.modulateAlpha(0.6) };
                result.grayedOut = new sub_theme { foreground = white.center.modulateAlpha(0.6) };
                return result;
            }
        }
        /// <summary>
        /// A new activity_props is created on each read with the status bar turned on.
        /// </summary>
        public override activity_props activityProps => new activity_props { showStatusBar = true };

        public bool useDesktopWorkflow 
        {
            get 
            {
                // If currentWindowSize is null, the lifted comparison gives false, so a non-phone
                // with no known size does not use the desktop workflow.
                return !device.IsPhone && device.currentWindowSize?.Item1 >= Presentation.Current.wideFrameBreakpoint;
            }
        }

        public bool isHorizontalPhoneWithRightEdgeNumpad 
        {
            get 
            {
                // True for any phone whose interface is horizontal; nothing else is checked.
                return device.IsPhone && device.isInterfaceHorizontal;
            }
        }

        //shared element styles

        public static double diagramLabelHeight
        {
            get
            {
                // For a RowHeight of 40, this gives 13.
                return Presentation.Current.RowHeight * 0.325;
            }
        }
        public static double diagramSpacing
        {
            get
            {
                // Equals the base inset that beamInsetH returns.
                return Presentation.Current.RowHeight * 1.5;
            }
        }
        public static double diagramHeight
        {
            get
            {
                return Presentation.Current.RowHeight;
            }
        }


        /// <summary>
        /// The inset grows past the breakpoint only when responsive is true. With a RowHeight of
        /// 40, the base is 60. If availableWidth is 200 above the breakpoint, 0.005*40*200 gives
        /// 40, for an inset of 100. The extra is capped at 2*RowHeight, which is reached 400 units
        /// past the breakpoint for any row height, so the largest inset is 3.5*RowHeight. At the
        /// breakpoint itself insetDiff is 0, so the value does not jump.
        /// </summary>
        public static double beamInsetH(double availableWidth, bool responsive)
        {
            var smallScreenBreakpoint = Presentation.Current.smallScreenBreakpoint;
            if (responsive && availableWidth >= smallScreenBreakpoint)
            {
                var insetDiff = availableWidth - smallScreenBreakpoint;

                return Presentation.Current.RowHeight * 1.5 + MathUtils.clamp(0.005 * Presentation.Current.RowHeight * insetDiff, 0, Presentation.Current.RowHeight * 2);
            }
            else
            {
                return Presentation.Current.RowHeight * 1.5;
            }
        }

        public double largeEditorArea
        {
            get
            {
                // Uses a fixed 1024 minus panelWidthLarge, which is 674, and does not read the
                // device size.
                return 1024 - panelWidthLarge;
            }
        }

        public Font plotAxisCaptionFont
        {
            get
            {
                // A new bold font is built from Configuration.Current on each read.
                return new Font(Configuration.Current.FontFamilyBold, Configuration.Current.MediumFontSize);
            }
        }

        public Pen separatorPen
        {
            get
            {
                // Keeps the base thinPen's settings and only swaps its color for a small step off
                // the background.
                return thinPen.WithColor(darkMode ? darkModeBackground.shifted(0.09) : white.shifted(-0.07));
            }
        }

        public Pen axisPen
        {
            get
            {
                return new Pen
                {
                    Color = darkMode ? black.shifted(0.5) : white.shifted(-0.3),
                    Width = 0.5
                };
            }
        }

        /// <summary>
        /// The dash and the gap are both fiveScaled long, cast to float for the pen.
        /// </summary>
        public static Pen yieldPen
        {
            get
            {
                return new Pen
                {
                    Color = LandaraPalette.TriadOrange,
                    Width = 1,
                    DashStyle = DashStyle.Dash,
                    DashLineLengths = new float[] { (float)Presentation.Current.fiveScaled, (float)Presentation.Current.fiveScaled }
                };
            }
        }

        public color tickColor
        {
            get
            {
                return darkMode ? white.center : black.center;
            }
        }

        public color plotLabelColor 
        {
            get 
            {
                // Builds the whole lightThemeAlpha theme just to read one color, so it always
                // matches the theme's none foreground.
                return lightThemeAlpha.none.foreground;
            }
        }

        public color plotLineColor
        {
            get
            {
                // The same color as the plot fill, so changing plotFillColor also recolors plot
                // lines.
                return plotFillColor;
            }
        }

        public color dimensionLineColor
        {
            get
            {
                return darkMode ? black.shifted(0.25) : white.shifted(-0.2);
            }
        }

        public color plotFillColor
        {
            get
            {
                return darkMode ? blue.shifted(-0.2) : blue.shifted(0.3);
            }
        }

        public color stressDiagramArrowColor
        {
            get
            {
                return darkMode ? darkModeForeground.shifted(-0.1) : black.shifted(0.1);
            }
        }

        public color iconColor
        {
            get
            {
                return white.shifted(-0.2);
            }
        }

        public color selectedColor
        {
            get
            {
                // Comes from the base presentation's SelectedBackground, not from the blue scale.
                return Presentation.Current.SelectedBackground;
            }
        }

        public color selectedRangeBackground
        {
            get
            {
                return darkMode ? darkModeBackground.shifted(0.05) : white.shifted(-0.05);
            }
        }

        public color applicationPanelBackground
        {
            get
            {
                return darkMode ? darkModeBackground.shifted(0.03) : white.shifted(-0.02);
            }
        }

        public stylesheet errorStyle
        {
            get
            {
                // The background is the theme's error red and the text a darker red. The border is
                // a default Pen.
                return new stylesheet
                {
                    BackgroundColor = errorColor,
                    ForegroundColor = LandaraPalette.LandaraRedDark,
                    Border = new Pen(),
                    cornerRadius = CornerRadius
                };
            }
        }

        //textboxes

        public color editableLabelBackgroundAlpha
        {
            get
            {
                // A 5% white wash in dark mode and a 5% black wash in light mode, so the tint
                // works on either background.
                return darkMode ? colors.White.withAlpha(0.05) : colors.Black.withAlpha(0.05);
            }
        }

        public static stylesheet editableLabelStyle
        {
            get
            {
                // Reads ShafterPresentation.Current through Current, so it throws
                // NullReferenceException until that slot is set. The border takes its color and
                // width from the base textbox settings.
                var theme = Current.lightThemeAlpha;

                return new stylesheet
                {
                    Font = theme.baseStyle.Font,
                    ForegroundColor = theme.none.foreground,
                    BackgroundColor = Current.editableLabelBackgroundAlpha,
                    Border = new Pen(Current.textboxBorderColor, Current.textboxBorderWidth),
                    cornerRadius = Current.CornerRadius
                };
            }
        }

        public static stylesheet readOnlyLabelStyle
        {
            get
            {
                // Sets no background or border, which keeps read-only labels apart from editable
                // ones.
                var theme = Current.lightThemeAlpha;

                return new stylesheet
                {
                    ForegroundColor = theme.subtle.foreground,
                    Font = theme.baseStyle.Font,
                    cornerRadius = Presentation.Current.CornerRadius
                };
            }
        }

        //full-width control styles

        public static stylesheet infoOnlyLabelStyle
        {
            get
            {
                // Uses SmallFont instead of the theme's base font, but otherwise matches
                // readOnlyLabelStyle.
                var theme = Current.lightThemeAlpha;

                return new stylesheet
                {
                    ForegroundColor = theme.subtle.foreground,
                    Font = Current.SmallFont,
                    cornerRadius = Presentation.Current.CornerRadius
                };
            }
        }
    }
}
