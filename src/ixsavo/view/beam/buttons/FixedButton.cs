/*
 * Palette button of type "fixed"; it draws a FixedIcon within its bounds at its screen scale with
 * its current pen.
 */
using jalrofen.drawing;
using jalrofen.vectors;
using ixsavo.view.beam.icons;

namespace ixsavo.view.beam.buttons
{
    internal class FixedButton : LoadButton
    {
        public override string loadOrSupportType => "fixed";

        public override void Draw(IGraphics g)
        {
            new FixedIcon().draw(g, Location, Size, null, null, screenScale, pen, BeamView.defaultScreenLoadHeight, BeamView.screenBeamHalfThickness);
        }
    }
}
