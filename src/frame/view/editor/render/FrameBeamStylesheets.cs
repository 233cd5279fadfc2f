/*
 * Supplies three beam view stylesheets for the frame editor, each built anew in its getter on
 * every read. editing and neutral start from BeamViewStyles.editable and BeamViewStyles.readOnly
 * and strip their vertical and horizontal guide lines. grayedOut builds a stylesheet from scratch
 * with muted colours, reading dark mode and the theme at the moment of the read.
 */
using ixsavo.view.beam;
using jalrofen.app;
using jalrofen.core.config;
using jalrofen.drawing;
using jalrofen.config;
using jalrofen.util;
using ixsavo.view.app;

namespace frame.view.editor.render
{
	internal static class FrameBeamStylesheets
	{
		public static beam_view_stylesheet editing
		{
			get
			{
				var stylesheet = BeamViewStyles.editable;
				// Differs from the editable base by centring the beam, dropping both guide lines
				// and giving beams without a cross-section a zero-width pen.
				stylesheet.centerBeam = true;
				stylesheet.verticalLinePen = null;
				stylesheet.horizontalLine = null;
				stylesheet.crossSectionlessBeam = new Pen
				{
					Width = 0
				};
				return stylesheet;
			}
		}
		public static beam_view_stylesheet neutral
		{
			get
			{
				var stylesheet = BeamViewStyles.readOnly;
				stylesheet.verticalLinePen = null;
				stylesheet.horizontalLine = null;
				stylesheet.crossSectionlessBeam = new Pen { Width = 0 };
				// Load icons get half the base thickness, so 3 becomes 1.5, and the load colour's
				// alpha is modulated by 0.5.
				stylesheet.loadIconThickness *= 0.5;
				stylesheet.loadColor = stylesheet.loadColor.modulateAlpha(0.5);
				// A transparent bounding box colour hides the boxes without changing any draw
				// flag.
				stylesheet.boundingBoxColor = colors.Transparent;
				return stylesheet;
			}
		}

		public static beam_view_stylesheet grayedOut
		{
			get
			{
				var darkMode = Presentation.Current.darkMode;
				var theme = ShafterPresentation.Current.lightThemeAlpha;
				var stylesheet = new beam_view_stylesheet();

				stylesheet.isSimplified = false;
				stylesheet.centerBeam = true;
				stylesheet.drawBoundingBoxes = true;
				stylesheet.whitening = 0.4;
				stylesheet.loadIconThickness = 1.5;
				// In dark mode the load colour is blue shifted by 0.2 at 0.8 alpha; in light mode
				// it is blue shifted by 0.1 and made as transparent as possible over white. Either
				// result is then modulated by 0.5.
				stylesheet.loadColor = (darkMode ? ShafterPresentation.Current.blue.shifted(0.2).modulateAlpha(0.8) : ShafterPresentation.Current.blue.shifted(0.1).maxTransparencyOnWhite())
										.modulateAlpha(0.5);
				// Supports and support loads use the same colour in both modes.
				stylesheet.supportColor = darkMode ? ShafterPresentation.Current.darkModeForeground.center.modulateAlpha(0.8) : ShafterPresentation.Current.darkThemeBackground.maxTransparencyOnWhite();
				stylesheet.supportLoadColor = darkMode ? ShafterPresentation.Current.darkModeForeground.center.modulateAlpha(0.8) : ShafterPresentation.Current.darkThemeBackground.maxTransparencyOnWhite();
				stylesheet.draggedColor = ShafterPresentation.Current.orange.shifted(0.1);
				stylesheet.boundingBoxColor = colors.Transparent;
				stylesheet.title = new stylesheet
				{
					Font = Presentation.Current.SmallFont,
					ForegroundColor = theme.subtle.foreground
				};
				stylesheet.small = new stylesheet
				{
					ForegroundColor = theme.none.foreground.modulateAlpha(0.5),
					BackgroundColor = colors.Transparent,
					Font = Presentation.Current.SmallFont,
				};
				// Unlike title and small, smallReadOnly sets only colours and no Font.
				stylesheet.smallReadOnly = new stylesheet
				{
					BackgroundColor = ShafterPresentation.Current.darkThemeBackground,
					ForegroundColor = colors.White,
				};
				return stylesheet;
			}
		}
	}
}
