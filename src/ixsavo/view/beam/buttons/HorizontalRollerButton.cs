/*
 * Palette button of type "horizontal_roller"; it draws a HorizontalRollerIcon within its bounds at
 * its screen scale with its current pen.
 */
using jalrofen.drawing;
using ixsavo.view.beam.icons;
using jalrofen.vectors;

namespace ixsavo.view.beam.buttons
{
    internal class HorizontalRollerButton : LoadButton
    {
        public override string loadOrSupportType => "horizontal_roller";
        public override void Draw(IGraphics g)
        {
            new HorizontalRollerIcon().draw(g, Location, Size, null, null, screenScale, pen, BeamView.defaultScreenLoadHeight, BeamView.screenBeamHalfThickness);
        }
    }
}
