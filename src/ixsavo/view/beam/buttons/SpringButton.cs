/*
 * Palette button of type "spring"; it draws a SpringIcon within its bounds at its screen scale
 * with its current pen.
 */
using jalrofen.drawing;
using ixsavo.view.beam.icons;
using jalrofen.vectors;

namespace ixsavo.view.beam.buttons
{
    internal class SpringButton : LoadButton
    {
        public override string loadOrSupportType => "spring";
        public override void Draw(IGraphics g)
        {
            new SpringIcon().draw(g, Location, Size, null, null, screenScale, pen, BeamView.defaultScreenLoadHeight, BeamView.screenBeamHalfThickness);
        }
    }
}
