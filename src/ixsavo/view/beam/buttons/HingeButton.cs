/*
 * Palette button of type "hinge"; it draws a HingeIcon within its bounds at its screen scale with
 * its current pen.
 */
using jalrofen.drawing;
using ixsavo.view.beam.icons;
using jalrofen.vectors;

namespace ixsavo.view.beam.buttons
{
    internal class HingeButton : LoadButton
    {
        public override string loadOrSupportType => "hinge";
        public override void Draw(IGraphics g)
        {
            new HingeIcon().draw(g, Location, Size, null, null, screenScale, pen, BeamView.defaultScreenLoadHeight, BeamView.screenBeamHalfThickness);
        }
    }
}
