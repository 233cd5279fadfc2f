/*
 * Draws a button's caption centred in its padded frame, shrinking the font to fit when fitFontSize
 * is set.
 */
namespace jalrofen.view
{
	using jalrofen.config;
	using jalrofen.drawing;
	using jalrofen.vectors;

	class LabelButtonUIViewEx : PortableButton
	{
		public string Caption {
			get => _caption;
			set {
				_caption = value;
				invalidate();
			}
		}
		string _caption = "";

		public bool fitFontSize = true;

		protected override void drawForegroundHandler(IGraphics g)
		{
			if(CurrentStyle.Font == null || CurrentStyle.ForegroundColor == null)
				return;

			var textFrame = renderFrame.Inset(2);
			var font = fitFontSize ? CurrentStyle.Font.Fitted(Caption, textFrame.Dimensions) : CurrentStyle.Font;
			var size = g.MeasureString(Caption, font);
			// For centre (50,20) and text size (40,10): (50,20) − (20,5) + (0,10) gives (30,25).
			var point = textFrame.Center - 0.5 * (Vector)size + Vector.ofValues(0, size.Y);
			g.DrawString(Caption, font, CurrentStyle.ForegroundColor.Value.asBrush(), (jalrofen.drawing.point)point);
		}
	}
}
