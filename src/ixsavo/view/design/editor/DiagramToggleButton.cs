/*
 * Adds a small-font subcaption to a label button, centred horizontally under the caption.
 */
using ixsavo.view.app;
using jalrofen.config;
using jalrofen.drawing;
using jalrofen.vectors;
using jalrofen.view;

namespace ixsavo.view.design.editor
{
  internal class DiagramToggleButton : LabelButtonUIViewEx
  {
    public string subcaption { get; set; } = "";

    protected override void drawForegroundHandler(IGraphics g)
    {
      base.drawForegroundHandler(g);

      var center = frame.OfSameSize().Center;

      var font = IxsavoPresentation.Current.SmallFont;
      var dimensions = g.MeasureString(Caption, CurrentStyle.Font);
      var subdimensions = g.MeasureString(subcaption, font);
      // The baseline sits half the caption's height below the centre plus one subcaption height;
      // for example, with centre y 30, caption height 20 and subcaption height 10, the text is
      // drawn at y 50.
      g.DrawString(subcaption, font, CurrentStyle.ForegroundColor.Value.asBrush(), center.X - 0.5 * subdimensions.X, center.Y + 0.5 * dimensions.Y + subdimensions.Y);
    }
  }
}
