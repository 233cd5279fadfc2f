/*
 * Supplies shared layout metrics, colors, pens and fonts for the interface, reached through the
 * static Current. Dark-mode and platform choices come from device, so device must be set before
 * darkMode, the selection colors, darkModeBackground or createCustomFont are read. Font properties
 * build a new Font on each read from the family and size values on Configuration.Current.
 * Subclasses must supply activityProps and may override Foreground, the selection colors and
 * lightThemeAlpha.
 */
using System;
using jalrofen.app;
using jalrofen.core.config;
using jalrofen.drawing;

namespace jalrofen.app {
	internal abstract class Presentation {
		private const float ONE_THIRD = 1f / 3f;
		private const float TWO_THIRDS = 2f / 3f;

		public static Presentation Current { get; set; }

		public bool darkMode {
			get { return device.isDarkMode;	}
		}

		public IDevice device { get; set; }

		/// <summary>
		/// Each scaled value is half of its named number; eightScaled, for example, is 4.0.
		/// </summary>
		public double oneScaled { get { return 0.5; } }
		public double twoScaled { get { return 1.0; } }
		public double threeScaled { get { return 1.5; } }
		public double fourScaled { get { return 2.0; } }
		public double fiveScaled { get { return 2.5; } }
		public double eightScaled { get { return 4.0; } }

		public Pen thinPen => new Pen(Foreground, 1.0);
		public Pen thickPen => new Pen(Foreground, 2.0);

		/// <summary>
		/// Reads the static Current rather than this instance, so Current must be assigned; with
		/// the default metrics, dash and gap are both 8.
		/// </summary>
		public float[] dashLengths => new float[] {
			(float)Current.MarginHalf,
			(float)Current.MarginHalf
		};

		public float TinyMargin {
			get { return 2; }
		}

		/// <summary>
		/// The chain starts from RowHeight: 44 / 3 rounds to a Margin of 15, MarginHalf is
		/// Math.Round(7.5) = 8 under round-to-even, and MarginThird is 5.
		/// </summary>
		public double MarginThird => Math.Round(Margin / 3.0);
		public double MarginHalf => Math.Round(0.5 * Margin);
		public double Margin => Math.Round(RowHeight / 3.0);
		public double ButtonScreenMargin => 5;
		public double CornerRadius => 5.0;
		public double RowHeight => 44;
		/// <summary>
		/// 44 * 1.2 = 52.8 rounds to 53; XLargeRowHeight is 44 * 1.5 = 66.
		/// </summary>
		public double LargeRowHeight => Math.Round(RowHeight * 1.2);

		public double XLargeRowHeight => Math.Round(RowHeight * 1.5);

		public double maxTextBoxWidth => 6 * RowHeight;

		public double LargeButtonSize => 52;

		public virtual color Foreground => colors.White;

		/// <summary>
		/// The three shades blend Foreground with LandaraBlue at factors 0.25, 0.50 and 0.75, in
		/// that order.
		/// </summary>
		public color foreground75 => Foreground.blend(0.25, LandaraPalette.LandaraBlue);
		public color foreground50 => Foreground.blend(0.50, LandaraPalette.LandaraBlue);
		public color foreground25 => Foreground.blend(0.75, LandaraPalette.LandaraBlue);

		/// <summary>
		/// In dark mode the orange is blended with black at 0.20; otherwise plain orange is
		/// returned.
		/// </summary>
		public virtual color SelectedBackground {
			get {
				return this.darkMode
					? LandaraPalette.LandaraOrange.Blend(0.20f, colors.Black)
					: LandaraPalette.LandaraOrange;
			}
		}

		public virtual color SelectedForeground {
			get {
				return this.darkMode
					? LandaraPalette.LandaraOrange.Blend(0.90f, colors.Black)
					: LandaraPalette.LandaraOrange.Blend(0.60f, colors.Black);
			}
		}

		public color textboxBorderColor => colors.Transparent;
		public double textboxBorderWidth => 0;

		public double xSmallScreenBreakpoint { get; } = 300.0;
		public double smallScreenBreakpoint { get; } = 400.0;
		public double mediumScreenBreakpoint { get; } = 600.0;
		public double wideFrameBreakpoint { get; } = 768.0;

		/// <summary>
		/// Builds a new scale on each read; only the center depends on the platform: (10, 10, 10)
		/// for DevicePlatform.i and (30, 30, 30) for every other platform.
		/// </summary>
		protected color_scale darkModeBackground {
			get {
				return new color_scale {
					center = (this.device.platform == DevicePlatform.i) ? color.FromArgb(10, 10, 10) : color.FromArgb(30, 30, 30),
					left = colors.Black,
					right = colors.White,
				};
			}
		}
		public Font SmallFont {
			get {
				return new Font(Configuration.Current.FontFamily, Configuration.Current.SmallFontSize);
			}
		}

		public Font SmallFontBold {
			get {
				return new Font(Configuration.Current.FontFamilyBold, Configuration.Current.SmallFontSize);
			}
		}

		public Font MediumFont {
			get {
				return new Font(Configuration.Current.FontFamily, Configuration.Current.MediumFontSize);
			}
		}

		public Font MediumFontBold {
			get {
				return new Font(Configuration.Current.FontFamilyBold, Configuration.Current.MediumFontSize);
			}
		}

		public Font LargeFont {
			get {
				return new Font(Configuration.Current.FontFamily, Configuration.Current.LargeFontSize);
			}
		}

		public Font XLargeFont => new Font(Configuration.Current.FontFamily, Configuration.Current.XLargeFontSize);

		public Font XXLargeFont => new Font(Configuration.Current.FontFamily, Configuration.Current.XXLargeFontSize);

		/// <summary>
		/// Unlike the getters, which create values on each read, this scale is built once per
		/// instance and can be reassigned.
		/// </summary>
		public color_scale white = new color_scale {
			center = colors.White,
			left = colors.Black,
			right = LandaraPalette.LandaraBlue,
		};

		public virtual theme lightThemeAlpha { get; }

		public abstract activity_props activityProps { get; }
		
		/// <summary>
		/// Sized from Configuration.Current.XXLargeFontSize, 22 by default.
		/// </summary>
		public Font XLargeFontAwesomeFont => CreateFontAwesomeFont(Configuration.Current.XXLargeFontSize);

		public Font CreateFontAwesomeFont(double size) {
			return createCustomFont(Configuration.fontAwesomeFont, size);
		}

		/// <summary>
		/// Picks windowsName when the device platform is u and iosName for every other platform;
		/// fileName is copied onto the Font in both cases.
		/// </summary>
		public Font createCustomFont(font_handle font, double size) {
			var name = device.platform == DevicePlatform.u ? font.windowsName : font.iosName;
			return new Font(name, size) {
				fileName = font.fileName,
			};
		}
	}
}
