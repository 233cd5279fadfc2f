/*
 * Builds and restyles round and label buttons from theme icon styles. Each style method assigns a
 * normal and a highlighted stylesheet, both obtained from theme.iconStyle with a theme colour and
 * an optional prerender background.
 */
namespace jalrofen.view
{
	using jalrofen.app;
	using jalrofen.config;
	using jalrofen.drawing;
	using jalrofen.util;

	static class IconButtonUtils
	{
		/// <summary>
		/// Uses fixed Presentation styles instead of a theme; the highlighted style only sets a
		/// background colour.
		/// </summary>
		public static RoundButtonUIViewEx create(string caption)
			=> new RoundButtonUIViewEx {
				NormalStyle = new stylesheet {
					Font = Presentation.Current.XLargeFontAwesomeFont,
					ForegroundColor = Presentation.Current.Foreground,
				},
				HighlightedStyle = new stylesheet {
					BackgroundColor = Presentation.Current.foreground25,
				},
				Caption = caption
			};

		public static RoundButtonUIViewEx create(string caption, jalrofen.core.config.theme theme, color? prerenderBackground = null) {
			var w = new RoundButtonUIViewEx {
				Caption = caption
			};
			style(w, theme, prerenderBackground);
			return w;
		}

		public static void style(PortableButton btn, jalrofen.core.config.theme theme, color? prerenderBackground = null) {
			btn.NormalStyle = theme.iconStyle.with(theme.accent, prerenderBackground);
			btn.HighlightedStyle = theme.iconStyle.with(theme.highlighted, prerenderBackground);
		}
		public static void styleClickable(PortableButton btn, jalrofen.core.config.theme theme, color? prerenderBackground = null) {
			btn.NormalStyle = theme.iconStyle.with(theme.clickable, prerenderBackground);
			btn.HighlightedStyle = theme.iconStyle.with(theme.highlighted, prerenderBackground);
		}
		/// <summary>
		/// Ignores prerenderBackground and takes colours and background from darkTheme, while the
		/// border colour comes from theme's solid background.
		/// </summary>
		public static void styleJumboButton(this PortableButton btn, jalrofen.core.config.theme theme, jalrofen.core.config.theme darkTheme, color? prerenderBackground = null) {
			btn.NormalStyle = darkTheme.iconStyle.with(darkTheme.none, darkTheme.solidBackground);
			btn.HighlightedStyle = darkTheme.iconStyle.with(darkTheme.highlighted, darkTheme.solidBackground);
			
			// Font and border are changed on the stylesheets just assigned, scaling the font by
			// 1.5.
			btn.NormalStyle.Font = btn.NormalStyle.Font.Scaled(1.5);
			btn.NormalStyle.Border = theme.solidBackground.asPen();
			btn.HighlightedStyle.Font = btn.HighlightedStyle.Font.Scaled(1.5);
			btn.HighlightedStyle.Border = theme.solidBackground.asPen();
			btn.delayUnhighlight = true;
		}
		/// <summary>
		/// on selects the selected colour pair; otherwise the clickable and highlighted pair is
		/// used.
		/// </summary>
		public static void styleRadioButton(LabelButtonUIViewEx btn, jalrofen.core.config.theme theme, color? prerenderBackground = null, bool on = false) {
			if(on) {
				btn.NormalStyle = theme.iconStyle.with(theme.selected, prerenderBackground);
				btn.HighlightedStyle = theme.iconStyle.with(theme.selectedHighlighted, prerenderBackground);
			}
			else {
				btn.NormalStyle = theme.iconStyle.with(theme.clickable, prerenderBackground);
				btn.HighlightedStyle = theme.iconStyle.with(theme.highlighted, prerenderBackground);
			}
			
			btn.invalidateIfStyleChanged();
		}
	}
}
