/*
 * Draws the horizontal-roller icon by centring a HorizontalRollerView in the given box and
 * rendering it with the caller's pen and beam dimensions.
 */
using jalrofen.drawing;
using jalrofen.vectors;
using ixsavo.view.beam.loads;

namespace ixsavo.view.beam.icons {
    class HorizontalRollerIcon : IconRenderer {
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
            // The origin is the box centre: Location (10, 0) with Size (20, 16) gives (20, 8).
            // Nothing other than the origin and the scale is placed on the state.
            var state = new LoadViewState {
                screenLoadOrigin = Location + Size / 2,
                screenScale = screenScale
            };
            var view = new HorizontalRollerView {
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
