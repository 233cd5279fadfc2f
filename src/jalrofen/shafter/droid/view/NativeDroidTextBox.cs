/*
 * An editable field that draws its own text and edits it from key events rather than through a
 * platform text widget. A tap requests focus, and while focused, keys reach OnKeyDown. Delete
 * removes the last character, a key with a character appends it, and Enter is declined. Each
 * handled key repaints the view and reports the text. When the text is empty, the placeholder is
 * drawn instead.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Views;
using jalrofen.app;
using jalrofen.drawing;
using jalrofen.view;

namespace jalrofen.shafter.droid.view {
	/// <summary>Editable text: it takes the keyboard focus when touched and the typed characters while focused; when empty it shows its placeholder.</summary>
	class NativeDroidTextBox : NativeDroidView, INativeTextBox {
		public NativeDroidTextBox(Context context, IAttributeSet attributeSet) : base(context, attributeSet) {
			Focusable = true;
			FocusableInTouchMode = true;
		}

		public string text { get; set; } = "";
		public color foreground { get; set; } = Presentation.Current.Foreground;
		public Font font { get; set; }
		public string placeholder { get; set; }
		public color placeholderColor { get; set; } = Presentation.Current.Foreground;
		public Action<string> onTextChanged { get; set; }

		protected override void onTapped() => RequestFocus();

		public override bool OnKeyDown(Keycode keyCode, KeyEvent e) {
			var current = text ?? "";
			if (keyCode == Keycode.Enter)
				return false;
			if (keyCode == Keycode.Del) {
				if (current.Length > 0)
					text = current[..^1];
			}
			else if (e?.UnicodeChar is int c && c > 0) {
				text = current + (char)c;
			}
			else {
				// Keys without a character, such as arrows, are declined.
				return false;
			}
			Invalidate();
			onTextChanged?.Invoke(text);
			return true;
		}

		protected override void paint(IGraphics g) {
			base.paint(g);
			if (string.IsNullOrEmpty(text))
				NativeDroidText.draw(g, placeholder, font, placeholderColor, PTextAlignment.left, false, frame.OfSameSize());
			else
				NativeDroidText.draw(g, text, font, foreground, PTextAlignment.left, false, frame.OfSameSize());
		}
	}
}
