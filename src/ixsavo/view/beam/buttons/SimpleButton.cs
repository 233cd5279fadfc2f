/*
 * Palette button of type "pin"; it draws a SimpleIcon within its bounds at its screen scale with
 * its current pen.
 */
using jalrofen.drawing;
using ixsavo.view.beam.icons;
using jalrofen.vectors;

namespace ixsavo.view.beam.buttons
{
    internal class SimpleButton : LoadButton
    {
        public override string loadOrSupportType => "pin";
        public override void Draw(IGraphics g)
        {
            new SimpleIcon().draw(g, Location, Size, null, null, screenScale, pen, BeamView.defaultScreenLoadHeight, BeamView.screenBeamHalfThickness);
        }
    }
}
