/*
 * A text box of several lines. It wraps its text, or its placeholder when the text is empty, at
 * spaces to the frame width, and draws lines from the top down until one would pass the bottom.
 * Key editing is inherited from the text box. editable toggles focusability and drops the focus
 * when turned off.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Util;
using jalrofen.app;
using jalrofen.drawing;
using jalrofen.view;

namespace jalrofen.shafter.droid.view {
	/// <summary>Text of several lines, wrapped at word ends to the view's width; editable as a text box unless made read-only.</summary>
	class NativeDroidTextView : NativeDroidTextBox, INativeTextView {
		public NativeDroidTextView(Context context, IAttributeSet attributeSet) : base(context, attributeSet) {
		}

		public bool editable {
			get => Focusable;
			set {
				Focusable = value;
				if (!value)
					ClearFocus();
			}
		}

		protected override void paint(IGraphics g) {
			var empty = string.IsNullOrEmpty(text);
			var shown = empty ? placeholder : text;
			if (string.IsNullOrEmpty(shown))
				return;
			var f = font ?? Presentation.Current.MediumFont;
			var brush = (empty ? placeholderColor : foreground).asBrush();
			var y = 0.0;
			foreach (var line in wrap(g, shown, f, frame.Width)) {
				// An empty line is measured as a space, so a blank line still takes a line's
				// height.
				var height = g.MeasureString(line.Length > 0 ? line : " ", f).Height;
				y += height;
				if (y > frame.Height)
					break;
				g.DrawString(line, f, brush, 0, y);
			}
		}

		static IEnumerable<string> wrap(IGraphics g, string s, Font font, double width) {
			// Each newline starts a new paragraph, and every paragraph yields at least one line,
			// which may be empty.
			foreach (var paragraph in s.Split('\n')) {
				var line = "";
				foreach (var word in paragraph.Split(' ')) {
					var candidate = line.Length == 0 ? word : line + " " + word;
					// Words are never split. A word wider than the width, coming after other
					// words, moves to its own line and stays there unbroken.
					if (line.Length > 0 && g.MeasureString(candidate, font).Width > width) {
						yield return line;
						line = word;
					}
					else {
						line = candidate;
					}
				}
				yield return line;
			}
		}
	}
}
