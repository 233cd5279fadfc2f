/*
 * Palette button of type "moment"; it draws a MomentIcon within its bounds, passing -1 and null
 * for the icon's optional arguments.
 */
using jalrofen.drawing;
using ixsavo.view.beam.icons;
using jalrofen.vectors;

namespace ixsavo.view.beam.buttons
{
    internal class MomentButton : LoadButton
    {
        public override string loadOrSupportType => "moment";
        public override void Draw(IGraphics g)
        {
            new MomentIcon().draw(g, Location, Size, -1, null, screenScale, pen, BeamView.defaultScreenLoadHeight, BeamView.screenBeamHalfThickness);
        }
    }
}
