/*
 * A one-line label view, plus the text-drawing helper that the cell, label and text box views
 * share. The helper falls back to the presentation's medium font and can shrink the font to fit
 * the box. It places the text horizontally by alignment and vertically about the box's middle.
 */
using Android.Content;
using Android.Util;
using jalrofen.app;
using jalrofen.drawing;
using jalrofen.view;

namespace jalrofen.shafter.droid.view {
	/// <summary>One line of text, vertically centred, aligned left, centre or right.</summary>
	class NativeDroidLabel : NativeDroidView, INativeLabel {
		public NativeDroidLabel(Context context, IAttributeSet attributeSet) : base(context, attributeSet) {
		}

		public string text { get; set; }
		public color foreground { get; set; } = Presentation.Current.Foreground;
		public Font font { get; set; }
		public PTextAlignment textAlignment { get; set; }
		public bool adjustsFontSizeToFitWidth { get; set; }

		protected override void paint(IGraphics g) {
			base.paint(g);
			NativeDroidText.draw(g, text, font, foreground, textAlignment, adjustsFontSizeToFitWidth, frame.OfSameSize());
		}
	}

	/// <summary>Draws the text of the text views.</summary>
	static class NativeDroidText {
		public static void draw(IGraphics g, string text, Font font, color foreground, PTextAlignment alignment, bool fit, rectangle box) {
			// Null or empty text draws nothing and skips the font work.
			if (string.IsNullOrEmpty(text))
				return;
			font ??= Presentation.Current.MediumFont;
			if (fit)
				font = font.Fitted(text, box.Dimensions);
			var size = g.MeasureString(text, font);
			var x = alignment switch {
				PTextAlignment.center => box.Left + 0.5 * (box.Width - size.Width),
				PTextAlignment.right => box.Right - size.Width,
				_ => box.Left,
			};
			// The y passed is Top plus half of the box height and the text height together. For a
			// 40-high box and 16-high text, that gives Top + 28, which is 8 below the box's
			// middle.
			g.DrawString(text, font, foreground.asBrush(), x, box.Top + 0.5 * (box.Height + size.Height));
		}
	}
}
