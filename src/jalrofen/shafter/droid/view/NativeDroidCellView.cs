/*
 * A list row that draws a main text and an optional detail text and forwards taps to the list's
 * callback. Its height is the presentation's row height unless heightOverride is set. reset
 * destroys the portable view and removes all child views, so the recycled cell can take a row of
 * another type.
 */
using System;
using Android.Content;
using Android.Util;
using jalrofen.app;
using jalrofen.drawing;
using jalrofen.view;

namespace jalrofen.shafter.droid.view {
	/// <summary>A row of a list: recycled for the rows of its type; a tap calls back the list.</summary>
	class NativeDroidCellView : NativeDroidView, INativeCellView {
		public NativeDroidCellView(Context context, IAttributeSet attributeSet) : base(context, attributeSet) {
		}

		public string text { get; set; }
		public string detailText { get; set; }
		public color textColor { get; set; } = Presentation.Current.Foreground;
		public color detailTextColor { get; set; } = Presentation.Current.foreground75;
		public Font font { get; set; }
		public Font detailFont { get; set; }
		public bool adjustsFontSizeToFitWidth { get; set; }

		public ReusableRowType? reusableRowType { get; set; }
		public Action cellClickCallback { get; set; }
		public int? heightOverride { get; set; }

		/// Forgets the portable view of the row, so that the cell can show a row of another type.
		public void reset() {
			portableView?.destroy();
			portableView = null;
			RemoveAllViews();
		}

		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec) {
			// The logical height is scaled to pixels by the screen density: 44 at density 3
			// measures 132 pixels. The width is whatever the parent's measure spec gives.
			var height = (int)Math.Round((heightOverride ?? Presentation.Current.RowHeight) * density);
			SetMeasuredDimension(GetDefaultSize(0, widthMeasureSpec), height);
		}

		protected override void onTapped() => cellClickCallback?.Invoke();

		protected override void paint(IGraphics g) {
			base.paint(g);
			// The box is in the view's own coordinates, inset by a padding built from the
			// presentation margin.
			var box = frame.OfSameSize().Inset(new Padding(Presentation.Current.Margin, 0));
			// Without detail text, the main text takes the whole box. With detail text, it takes
			// the top 60%: a 44-high box gives 26.4 for the text and 17.6 for the detail below it.
			var top = new rectangle(box.Left, box.Top, box.Width, detailText == null ? box.Height : 0.6 * box.Height);
			NativeDroidText.draw(g, text, font, textColor, PTextAlignment.left, adjustsFontSizeToFitWidth, top);
			if (detailText != null)
				NativeDroidText.draw(g, detailText, detailFont, detailTextColor, PTextAlignment.left, false,
					new rectangle(box.Left, top.Bottom, box.Width, box.Height - top.Height));
		}

		public Padding separatorInset { get; set; }
	}
}
