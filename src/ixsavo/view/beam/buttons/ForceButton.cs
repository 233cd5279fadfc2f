/*
 * Palette button of type "force"; it draws a ForceIcon within its bounds, passing -1 and null for
 * the icon's optional arguments.
 */
using jalrofen.app;
using jalrofen.drawing;
using jalrofen.vectors;
using ixsavo.view.beam.icons;

namespace ixsavo.view.beam.buttons
{
    internal class ForceButton : LoadButton
    {
        public override string loadOrSupportType => "force";
        public override void Draw(IGraphics g)
        {
            new ForceIcon().draw(g, Location, Size, -1, null, screenScale, pen, BeamView.defaultScreenLoadHeight, BeamView.screenBeamHalfThickness);
        }
    }
}
