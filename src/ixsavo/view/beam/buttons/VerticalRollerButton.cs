/*
 * Palette button of type "vertical_roller"; it draws a VerticalRollerIcon within its bounds at its
 * screen scale with its current pen.
 */
using jalrofen.drawing;
using ixsavo.view.beam.icons;
using jalrofen.vectors;

namespace ixsavo.view.beam.buttons
{
    internal class VerticalRollerButton : LoadButton
    {
        public override string loadOrSupportType => "vertical_roller";
        public override void Draw(IGraphics g)
        {
            new VerticalRollerIcon().draw(g, Location, Size, null, null, screenScale, pen, BeamView.defaultScreenLoadHeight, BeamView.screenBeamHalfThickness);
        }
    }
}
