/*
 * Palette button of type "distributed"; it draws a DistributedForceIcon within its bounds, passing
 * -1 for both of the icon's optional arguments.
 */
using jalrofen.drawing;
using jalrofen.vectors;
using ixsavo.view.beam.icons;

namespace ixsavo.view.beam.buttons
{
    internal class DistributedForceButton : LoadButton
    {
        public override string loadOrSupportType => "distributed";

        public override void Draw(IGraphics g)
        {
            new DistributedForceIcon().draw(g, Location, Size, -1, -1, screenScale, pen, BeamView.defaultScreenLoadHeight, BeamView.screenBeamHalfThickness);
        }
    }
}
