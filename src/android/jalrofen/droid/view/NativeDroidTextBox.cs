using Android.Content;
using Android.Util;
using Android.Views;
using jalrofen.app;
using jalrofen.drawing;
using jalrofen.view;

namespace jalrofen.shafter.droid.view {
	/// <summary>Editable text: it takes the keyboard focus when touched and the typed characters while focused.</summary>
	class NativeDroidTextBox : NativeDroidView, INativeTextBox {
		public NativeDroidTextBox(Context context, IAttributeSet attributeSet) : base(context, attributeSet) {
			Focusable = true;
		}

		public string text { get; set; } = "";

		protected override void onTapped() => RequestFocus();

		public override bool OnKeyDown(Keycode keyCode, KeyEvent e) {
			if (keyCode == Keycode.Del) {
				if (text.Length > 0)
					text = text[..^1];
			}
			else if (e?.UnicodeChar is int c && c > 0) {
				text += (char)c;
			}
			else {
				return false;
			}
			Invalidate();
			return true;
		}

		protected override void paint(IGraphics g) {
			base.paint(g);
			NativeDroidText.draw(g, text, null, Presentation.Current.Foreground, PTextAlignment.left, false, frame.OfSameSize());
		}
	}
}
