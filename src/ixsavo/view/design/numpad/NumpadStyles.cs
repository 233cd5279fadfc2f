/*
 * Builds the numpad's look from the current presentation: a theme for the keys, a theme for the
 * ruler scroller, and per-instance stylesheets that pair a base or icon style with one sub-theme.
 * Every background comes from the application panel background. It is darkened in light mode and
 * lightened in dark mode. The static getters rebuild their values on every read, so they follow a
 * change of mode.
 */
using ixsavo.view.app;
using jalrofen.config;
using jalrofen.core.config;
using jalrofen.drawing;

namespace ixsavo.view.design.numpad {
  class NumpadStyles {
    /// <summary>
    /// Key tones depend on the mode. In dark mode, plain keys blend 0.35 white and accent keys 0.25
    /// white. In light mode, plain keys blend 0.12 black and accent keys 0.18 black, so the two
    /// kinds of key stay distinct. The selected states are taken unchanged from the light alpha
    /// theme.
    /// </summary>
    public static theme theme {
      get {
        var presentation=ShafterPresentation.Current;
        var lightThemeAlpha=presentation.lightThemeAlpha;
        var darkMode=presentation.darkMode;
        var solidBackground = numpadBackground;

        theme result=default(theme);
        result.solidBackground=solidBackground;
        result.baseStyle=new stylesheet {
          Font=jalrofen.app.Presentation.Current.XXLargeFont,
          cornerRadius=jalrofen.app.Presentation.Current.RowHeight,
        };
        result.iconStyle=new stylesheet {
          Font=presentation.XLargeFontAwesomeFont,
          cornerRadius=jalrofen.app.Presentation.Current.RowHeight,
        };

        result.none=new sub_theme {
          foreground=darkMode ? presentation.white.center : presentation.black.center,
          background=(darkMode ? solidBackground.blend(0.35, colors.White) : solidBackground.blend(0.12, colors.Black)),
        };
        result.accent=new sub_theme {
          foreground=darkMode ? presentation.white.center : presentation.black.center,
          background=(darkMode ? solidBackground.blend(0.25, colors.White) : solidBackground.blend(0.18, colors.Black)),
        };
        result.highlighted=new sub_theme {
          foreground=presentation.black.shifted(0.2),
          background=presentation.white.shifted(-0.05),
        };
        result.selected=lightThemeAlpha.selected;
        result.selectedHighlighted=lightThemeAlpha.selectedHighlighted;
        return result;
      }
    }

    public static theme rulerTheme {
      get {
        var presentation=ShafterPresentation.Current;
        var darkMode=presentation.darkMode;
        // The ruler sits on a lighter surface than the keys. Its accent colour, used for the
        // ticks, is black blended toward that surface by a factor of 0.5 in dark mode and 0.7 in
        // light mode.
        var solidBackground=(darkMode ? numpadBackground.blend(0.60, colors.White) : numpadBackground.blend(1.0, colors.White));

        return new theme {
          solidBackground=solidBackground,
          baseStyle=new stylesheet {
            Font=presentation.MediumFont,
          },
          none=new sub_theme {
            foreground=presentation.black.center,
          },
          accent=new sub_theme {
            foreground=(darkMode ? presentation.black.center.blend(0.5, solidBackground) : presentation.black.center.blend(0.7, solidBackground)),
          },
        };
      }
    }

    /// <summary>
    /// Each of the three unit-button styles reads the static theme on every access, so it tracks
    /// the current mode. All three swap in the medium font in place of the base style's extra-large
    /// font.
    /// </summary>
    public stylesheet UnitButtonHighlighted {
      get {
        var result=theme.baseStyle.with(theme.highlighted);
        result.Font=jalrofen.app.Presentation.Current.MediumFont;

        return result;
      }
    }

    public stylesheet UnitButton {
      get {
        var result=theme.baseStyle.with(theme.accent);
        result.Font=jalrofen.app.Presentation.Current.MediumFont;

        return result;
      }
    }

    public stylesheet UnitButtonSelected {
      get {
        var result=theme.baseStyle.with(theme.selected);
        result.Font=jalrofen.app.Presentation.Current.MediumFont;

        return result;
      }
    }

    /// <summary>
    /// These initializers run once per instance, so the four key styles keep whatever theme was
    /// current when the instance was created.
    /// </summary>
    public stylesheet NumpadButtonStyle {
      get;
    } = theme.baseStyle.with(theme.none);

    public stylesheet NumpadIconButtonStyle {
      get;
    } = theme.iconStyle.with(theme.none);

    public stylesheet NumpadHighlightedButtonStyle {
      get;
    } = theme.baseStyle.with(theme.highlighted);

    public stylesheet NumpadIconHighlightedButtonStyle {
      get;
    } = theme.iconStyle.with(theme.highlighted);

    public static color  numpadBackground {
      get {
        var darkMode=ShafterPresentation.Current.darkMode;
        var applicationPanelBackground=ShafterPresentation.Current.applicationPanelBackground;

        var solidBackground=(darkMode ? applicationPanelBackground.blend(0.1, colors.White) : applicationPanelBackground.blend(0.1, colors.Black));
        return solidBackground;
      }
    }
  }
}
