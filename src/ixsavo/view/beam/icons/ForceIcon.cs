/*
 * Draws a point-force icon by centring a ForceView in the given box, with the arrow direction
 * taken from sign1.
 */
using jalrofen.drawing;
using jalrofen.vectors;
using ixsavo.view.beam.loads;

namespace ixsavo.view.beam.icons {
    class ForceIcon : IconRenderer {
        public void draw(
            IGraphics g,
            Vector Location,
            Vector Size,
            double? sign1,
            double? sign2,
            double screenScale,
            Pen basePen,
            double screenLoadHeight,
            double screenBeamHalfThickness
        ) {
            // sign1 is read with .Value, so it must be non-null or InvalidOperationException is
            // thrown. The touch-distance fraction of 1 goes into the state together with the
            // box-centre origin.
            var state = new LoadViewState {
                screenLoadOrigin = Location + Size / 2,
                screenScale = screenScale,
                screenSign = sign1!.Value,
                screenTouchDistanceToBeam = { fractionalDistanceToBeamOverall = 1 }
            };
            var view = new ForceView {
                currentState = state,
                beamViewscreenBeamHalfThickness = screenBeamHalfThickness,
                beamViewscreenLoadHeight = screenLoadHeight,
                isOnBeamCenterline = true,
                BasePen = basePen
            };
            view.render( g );
        }
    }
}
