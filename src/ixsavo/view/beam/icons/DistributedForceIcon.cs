/*
 * Draws distributed-load icons by filling a LoadViewState with unit magnitudes and passing it to a
 * DistributedForceView, which does the rendering. The instance draw places both ends inside a box
 * given by Location and Size. The static overload takes explicit x positions for the two ends and
 * a top y. Both read sign1 and sign2 with .Value, so a null sign throws InvalidOperationException.
 */
using jalrofen.drawing;
using jalrofen.vectors;
using ixsavo.view.beam.loads;

namespace ixsavo.view.beam.icons {
    class DistributedForceIcon : IconRenderer {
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
            // Both origins take Size scaled by (0, 0.5) and (1, 0.5), so they share one vertical
            // offset and differ only in the x factor. Magnitudes of 1 give both ends the same
            // height, and the touch-distance fraction is fixed at 1.
            LoadViewState state = new LoadViewState {
                screenLoadOrigin = Location + Size * Vector.ofValues( 0, 0.5 ),
                screenLoadOrigin2 = Location + Size * Vector.ofValues( 1, 0.5 ),
                screenScale = screenScale,
                screenSign = sign1!.Value,
                screenSign2 = sign2!.Value,
                screenMagnitudeAbs = 1,
                screenMagnitude2Abs = 1,
                screenTouchDistanceToBeam = { fractionalDistanceToBeamOverall = 1 }
            };
            var view = new DistributedForceView {
                currentState = state,
                beamViewscreenBeamHalfThickness = screenBeamHalfThickness,
                beamViewscreenLoadHeight = screenLoadHeight,
                isOnBeamCenterline = true,
                BasePen = basePen,
                doNotAdjustPen = true
            };
            view.render( g );
        }

        public static void draw(
            IGraphics g,
            double Location1,
            double Location2,
            double y,
            Vector Size,
            double? sign1,
            double? sign2,
            double screenScale,
            Pen basePen,
            double screenLoadHeight,
            double screenBeamHalfThickness
        ) {
            // Each end sits at y + Size.Y / 2. For Location1 = 5, Location2 = 45, y = 10 and
            // Size.Y = 16 the origins are (5, 18) and (45, 18). horizontalScreenScaleOverride = 1
            // is set only in this overload, which positions the ends by screen x.
            LoadViewState state = new LoadViewState {
                screenLoadOrigin = Vector.ofValues( Location1, y + Size.Y / 2 ),
                screenLoadOrigin2 = Vector.ofValues( Location2, y + Size.Y / 2 ),
                screenScale = screenScale,
                horizontalScreenScaleOverride = 1,
                screenSign = sign1!.Value,
                screenSign2 = sign2!.Value,
                screenMagnitudeAbs = 1,
                screenMagnitude2Abs = 1,
                screenTouchDistanceToBeam = { fractionalDistanceToBeamOverall = 1 }
            };
            var view = new DistributedForceView {
                currentState = state,
                beamViewscreenBeamHalfThickness = screenBeamHalfThickness,
                beamViewscreenLoadHeight = screenLoadHeight,
                isOnBeamCenterline = true,
                BasePen = basePen,
                doNotAdjustPen = true
            };
            view.render( g );
        }
    }
}
