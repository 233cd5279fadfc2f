/*
 * Palette button of type "gerber"; it draws a GerberIcon within its bounds at its screen scale
 * with its current pen.
 */
using jalrofen.drawing;
using ixsavo.view.beam.icons;
using jalrofen.vectors;

namespace ixsavo.view.beam.buttons
{
    internal class GerberButton : LoadButton
    {
        public override string loadOrSupportType => "gerber";
        public override void Draw(IGraphics g)
        {
            new GerberIcon().draw(g, Location, Size, null, null, screenScale, pen, BeamView.defaultScreenLoadHeight, BeamView.screenBeamHalfThickness);
        }
    }
}
