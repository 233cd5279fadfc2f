/*
 * Moves data in both directions between load models and the nextState of their views. The
 * updateModelFromNextViewState overloads read screen positions back into model positions, snapped
 * and clamped to the beam. They then re-sign the magnitudes from the displayed sign and add the
 * model to, or remove it from, the design. The finger-update methods turn a touch point into
 * distance-to-beam fractions, scale, distorted origins and centre-line status. The ForLoadOnBeam
 * methods place views from model positions and pin loads that lie past the beam ends at the beam's
 * trimmed locations. Magnitudes enter view state as a sign plus an absolute value, and a missing
 * angle becomes π/2.
 */
using ixsavo.model.design.loads;
using ixsavo.view.beam.controller;
using ixsavo.view.beam.loads;
using jalrofen.app;
using jalrofen.config;
using jalrofen.system;
using jalrofen.utils;
using jalrofen.vectors;
using System;
using System.Linq;
using ixtaro.numerics;

namespace ixsavo.view.beam.controller {
    class LoadViewModelController {

        public bool updateModelFromNextViewState(BeamView beamView, SinglePointController controller, bool snapToGrid) {
            // The cast throws InvalidCastException if the model is not a SinglePointThingOnABeam.
            var model = (SinglePointThingOnABeam) controller.Model;
            var beamLength = beamView.beamLengthInDefaultUnits;

            // Converts the next state's screen X to a world coordinate measured from the beam
            // start, as snapAndClamp expects, and keeps the model's current display units.
            value_with_units valueNewLocationInDefaultUnits = beamView.getXWorldCoordinate(controller.loadView.nextState.screenLoadOrigin.X).withDisplayUnitsOf(model.position.UserUnits);

            // Clamping to [0, beamLength] in default units means a load dropped past an end lands
            // exactly on that end.
            model.position = GridClampHelper.snapAndClamp(valueNewLocationInDefaultUnits, 0, beamLength, snapToGrid, beamView.beamScreenWidth);

            // Immediately apply sign switch.
            if (model is LoadModel loadModel) {
                // The sign comes from currentState rather than nextState and is applied to the
                // absolute magnitude; for example, sign -1 with magnitude 5 gives -5, still in the
                // magnitude's display units.
                var x = LoadViewUtils.usingForceConventionSign(controller.loadView.currentState.screenSign, loadModel.magnitude.ValueInDefaultUnits);
                loadModel.magnitude = x.withDisplayUnitsOf(loadModel.magnitude);
            }

            // Passes the centre-line status to tryAddOrRemove; the result is true whenever the
            // load is on the centre line, whatever that call returns.
            return BeamModelController.tryAddOrRemove(beamView.designModel, controller.Model, controller.loadView.isOnBeamCenterline) || controller.loadView.isOnBeamCenterline;
        }


        public bool updateModelFromNextViewState(BeamView beamView, DistributedForceController controller, bool snapToGrid) {
            var model = controller.ModelAsLoadModelEx;
            var beamLength = beamView.beamLengthInDefaultUnits;

            // Each end of the distributed load is read from its own view, loadView for the first
            // and loadView2 for the second.
            var valueNewLocation1InDefaultUnits = beamView.getXWorldCoordinate(controller.loadView.nextState.screenLoadOrigin).withDisplayUnitsOf(model.position1);
            var valueNewLocation2InDefaultUnits = beamView.getXWorldCoordinate(controller.loadView2.nextState.screenLoadOrigin2).withDisplayUnitsOf(model.position2);

            // Both ends are snapped and clamped on their own, and no ordering between position1
            // and position2 is enforced here.
            model.position1 = GridClampHelper.snapAndClamp(valueNewLocation1InDefaultUnits, 0, beamLength, snapToGrid, beamView.beamScreenWidth);
            model.position2 = GridClampHelper.snapAndClamp(valueNewLocation2InDefaultUnits, 0, beamLength, snapToGrid, beamView.beamScreenWidth);

            // Immediately apply sign switch.
            controller.ModelAsLoadModelEx.magnitude1 = LoadViewUtils.usingForceConventionSign(controller.loadView.currentState.screenSign, controller.ModelAsLoadModelEx.magnitude1.ValueInDefaultUnits).withDisplayUnitsOf(controller.ModelAsLoadModelEx.magnitude1);
            // The second magnitude takes its sign from loadView2's screenSign2.
            controller.ModelAsLoadModelEx.magnitude2 = LoadViewUtils.usingForceConventionSign(controller.loadView2.currentState.screenSign2, controller.ModelAsLoadModelEx.magnitude2.ValueInDefaultUnits).withDisplayUnitsOf(controller.ModelAsLoadModelEx.magnitude2);

            // The first view's centre-line status decides both the add or remove call and the
            // result.
            return BeamModelController.tryAddOrRemove(beamView.designModel, controller.Model, controller.loadView.isOnBeamCenterline) || controller.loadView.isOnBeamCenterline;
        }


        public void updateNextViewStateDueToFingerUpdate(Vector touchLocation, Vector touchLocationAdjustment, LoadView loadView, SinglePointThingOnABeam singlePointModel, BeamView beamView) {
            // The adjustment is added before any measurement, so every later step works on the
            // adjusted point.
            Vector outputLoadLocation = touchLocation + touchLocationAdjustment;

            // Determine fractional distance of touch location to beam and its animating properties.
            DistanceToBeam distanceToBeam = GridClampHelper.computeDistanceToBeam(beamView, outputLoadLocation);
            loadView.nextState.screenTouchDistanceToBeam = distanceToBeam;

            // Deduces scale, clamp, and above/below beam status from given finger distances.
            var isTrimmedOff = false;
            // isTrimmedOff is false here, so the scale is 1 plus the overall fraction.
            loadView.nextState.screenScale = GridClampHelper.computeDistortedScaling(distanceToBeam, isTrimmedOff);
            loadView.isTrimmedOff = isTrimmedOff;
            // A load is on the centre line only when the vertical fraction is exactly 0, meaning
            // within 88 px of the centre line, and the horizontal fraction is below 1. For
            // example, a touch 100 px above the beam gives a vertical fraction of 12/55 and is not
            // on the line.
            loadView.isOnBeamCenterline = loadView.nextState.screenTouchDistanceToBeam.fractionalDistanceToBeamY == 0.0 && loadView.nextState.screenTouchDistanceToBeam.fractionalDistanceToBeamX < 1;

            // Get the place on the screen where the load origin is situated. This may be further modified to clamp it depending on beam trimming status.
            loadView.nextState.screenLoadOrigin = GridClampHelper.distortPointLocation(beamView, outputLoadLocation, distanceToBeam);
            // Only loads on the centre line have X clamped to the beam ends; loads off the line
            // follow the finger freely.
            if (loadView.isOnBeamCenterline) {
                loadView.nextState.screenLoadOrigin.X = MathUtils.clamp(loadView.nextState.screenLoadOrigin.X, beamView.beamA.X, beamView.beamB.X);
            }

            // Update magnitude in view state.
            if (singlePointModel is LoadModel loadModel) {
                var magnitudeInDefaultUnits = loadModel.magnitude.ValueInDefaultUnits;

                // The view keeps direction and size apart; for example, -12 becomes the sign from
                // getSign and an absolute value of 12.
                loadView.nextState.screenSign = LoadViewUtils.getForceConventionSign(magnitudeInDefaultUnits);
                loadView.nextState.screenMagnitudeAbs = Math.Abs(magnitudeInDefaultUnits);
                loadView.nextState.angle = transformRotation(loadModel.angle);
            }
        }


        public void updateNextViewStateForLoadOnBeam(LoadView loadView, SinglePointThingOnABeam singlePointModel, BeamView beamView) {

            // beamLength!.Value throws InvalidOperationException when the beam has no length.
            var substantialDisplacement = !LoadViewUtils.isModelOnBeam(singlePointModel.position, beamView.beamLength!.Value);
            // hasZeroDisplacement is always false, so the load is always marked as on the centre
            // line.
            var hasZeroDisplacement = false;
            // A default DistanceToBeam has every fraction at 0, so the load sits on the beam
            // centre Y plus the bending offset, with scale 1.
            var distanceToBeam = new DistanceToBeam();

            // Deduces scale, clamp, and above/below beam status from given finger distances.
            loadView.nextState.screenTouchDistanceToBeam = distanceToBeam;
            loadView.nextState.screenScale = 1.0;
            loadView.isTrimmedOff = substantialDisplacement;
            loadView.isOnBeamCenterline = !hasZeroDisplacement;
            // An off-beam position ≤ 0 is pinned left and any other off-beam position is pinned
            // right. For example, on a 10-unit beam, -1 goes left, 12 goes right, and 5 is placed
            // at its own screen X.
            var isTrimmedOffLeft = substantialDisplacement && singlePointModel.position.ValueInDefaultUnits <= 0;
            var isTrimmedOffRight = substantialDisplacement && !isTrimmedOffLeft;

            // Get the place on the screen where the load origin is situated. This may be further modified to clamp it depending on beam trimming status.
            // Note that the input location y is actually irrelevant so long as it's not y=0, but we need it to be not exactly right on top the beam.
            loadView.nextState.screenLoadOrigin =
                isTrimmedOffLeft ? beamView.trimmedLoadLocationLeft :
                isTrimmedOffRight ? beamView.trimmedLoadLocationRight :
                GridClampHelper.distortPointLocation(beamView, Vector.ofValues(beamView.toScreenCoordinates(singlePointModel.position.ValueInDefaultUnits), beamView.screenBeamCenter), distanceToBeam);

            // Update magnitude in view state.
            if (singlePointModel is LoadModel loadModel) {
                var magnitudeInDefaultUnits = loadModel.magnitude.ValueInDefaultUnits;

                loadView.nextState.screenSign = LoadViewUtils.getForceConventionSign(magnitudeInDefaultUnits);
                loadView.nextState.screenMagnitudeAbs = Math.Abs(magnitudeInDefaultUnits);
                loadView.nextState.angle = transformRotation(loadModel.angle);
            }
        }

        public void updateDistributedForceViewStateDueToFingerUpdate(DistributedForceView loadView, LoadModelEx loadModelEx, BeamView beamView, Vector touchLocation, Vector touchLocationAdjustment) {

            double distortedScaling;
            Vector outputLoadLocation = touchLocation + touchLocationAdjustment;

            // Determine fractional distance of touch location to beam and its animating properties.
            DistanceToBeam screenTouchDistanceToBeamWithDeltas = GridClampHelper.computeDistanceToBeam(beamView, outputLoadLocation);

            loadView.nextState.screenTouchDistanceToBeam = screenTouchDistanceToBeamWithDeltas;
            // Uses the same centre-line rule as the single-point update: the vertical fraction is
            // exactly 0 and the horizontal fraction is below 1.
            loadView.isOnBeamCenterline = loadView.nextState.screenTouchDistanceToBeam.fractionalDistanceToBeamY == 0.0 && loadView.nextState.screenTouchDistanceToBeam.fractionalDistanceToBeamX < 1;


            // The span saved at drag start as a horizontal vector; only the Center case uses it.
            Vector screenLength = Vector.ofValues(loadView.initialScreenDistanceBetweenOrigins, 0);

            switch (loadView.ClickType)
            {
                // Dragging the first end moves it to the touch point. On the centre line the
                // second end keeps its X; off the line it moves with the same offset, so for
                // example origins at 100 and 300 dragged to 150 end up at 150 and 350.
                case ClickTypes.Left:
                    // New locations based solely upon update
                    var leftP1 = outputLoadLocation;
                    var offsetDistance = loadView.nextState.screenLoadOrigin2.X - loadView.nextState.screenLoadOrigin.X;

                    loadView.nextState.screenLoadOrigin = leftP1;
                    loadView.nextState.screenLoadOrigin2 = loadView.isOnBeamCenterline ? (loadView.nextState.screenLoadOrigin2.X, outputLoadLocation.Y) : (outputLoadLocation.X + offsetDistance, outputLoadLocation.Y);
                    break;

                // Centres the saved span on the touch point. On the centre line, an overhang past
                // one beam end is added to the opposite end so that the later clamp keeps the
                // span. For example, with beamA 100, beamB 700, span 200 and a touch at 150, P1 =
                // 50 and P2 = 250 become 50 and 300, then 100 and 300 after the clamp.
                case ClickTypes.Center:
                    // new locations based update and clamping/trim
                    var centerP1 = outputLoadLocation - screenLength / 2.0;
                    var centerP2 = outputLoadLocation + screenLength / 2.0;

                    var midPoint1x = MathUtils.clamp(centerP1.X, beamView.beamA.X, beamView.beamB.X);
                    var midPoint2x = MathUtils.clamp(centerP2.X, beamView.beamA.X, beamView.beamB.X);

                    var trimmedDistance1 = loadView.isOnBeamCenterline ? Math.Max(midPoint1x - centerP1.X, 0) : 0;
                    var trimmedDistance2 = loadView.isOnBeamCenterline ? Math.Max(centerP2.X - midPoint2x, 0) : 0;

                    loadView.nextState.screenLoadOrigin = Vector.ofValues(centerP1.X - trimmedDistance2, centerP1.Y);
                    loadView.nextState.screenLoadOrigin2 = Vector.ofValues(centerP2.X + trimmedDistance1, centerP2.Y);
                    break;

                // Mirrors the Left case for the second end.
                case ClickTypes.Right:
                    // New locations based solely upon update
                    var rightP2 = outputLoadLocation;
                    var offsetDistance2 = loadView.nextState.screenLoadOrigin.X - loadView.nextState.screenLoadOrigin2.X;

                    loadView.nextState.screenLoadOrigin2 = rightP2;
                    loadView.nextState.screenLoadOrigin = loadView.isOnBeamCenterline ? (loadView.nextState.screenLoadOrigin.X, outputLoadLocation.Y) : (outputLoadLocation.X + offsetDistance2, outputLoadLocation.Y);
                    break;

                default:
                    // Any other click type fails this assertion and leaves the origins as they
                    // were.
                    Conditions.assert.thisNeverHappens("This never happens, seriously.");
                    break;
            }
            // Deduces scale, clamp, and above/below beam status from given finger distances.
            var p1 = GridClampHelper.distortPointLocation(beamView, loadView.nextState.screenLoadOrigin, screenTouchDistanceToBeamWithDeltas);
            var p2 = GridClampHelper.distortPointLocation(beamView, loadView.nextState.screenLoadOrigin2, screenTouchDistanceToBeamWithDeltas);

            var isTrimmedOff = false;
            // isTrimmedOff is false here, so the scale is 1 plus the overall fraction.
            distortedScaling = GridClampHelper.computeDistortedScaling(screenTouchDistanceToBeamWithDeltas, isTrimmedOff);
            loadView.nextState.screenScale = distortedScaling;
            loadView.isTrimmedOff = isTrimmedOff;

            // Update all y coordinates
            loadView.nextState.screenLoadOrigin.Y = p1.Y;
            loadView.nextState.screenLoadOrigin2.Y = p2.Y;

            // This clamp runs after the Center case's shift, which completes the trim while
            // keeping the span.
            if (loadView.isOnBeamCenterline) {
                loadView.nextState.screenLoadOrigin.X = MathUtils.clamp(loadView.nextState.screenLoadOrigin.X, beamView.beamA.X, beamView.beamB.X);
                loadView.nextState.screenLoadOrigin2.X = MathUtils.clamp(loadView.nextState.screenLoadOrigin2.X, beamView.beamA.X, beamView.beamB.X);
            }

            double m1 = loadModelEx.magnitude1.ValueInDefaultUnits;
            double m2 = loadModelEx.magnitude2.ValueInDefaultUnits;

            // Normalize magnitude to screen not to exceed arrowhead sizes or look weird.
            double sign = LoadViewUtils.getForceConventionSign(m1);
            double sign2 = LoadViewUtils.getForceConventionSign(m2);

            // Each end keeps its own sign and absolute magnitude, so the two ends can point in
            // opposite directions.
            loadView.nextState.screenSign = sign;
            loadView.nextState.screenMagnitudeAbs = Math.Abs(m1);
            loadView.nextState.screenSign2 = sign2;
            loadView.nextState.screenMagnitude2Abs = Math.Abs(m2);
            loadView.nextState.angle = transformRotation(loadModelEx.angle);
        }


        public void updateNextViewStateForLoadOnBeam(BeamView beamView, DistributedForceView loadView, LoadModelEx loadModelEx) {

            loadView.nextState.screenTouchDistanceToBeam = new DistanceToBeam();
            // With zero fractions and scale 1, both ends sit on the bent centre line.
            loadView.nextState.screenScale = 1.0f;

            var p1IsOnBeam = LoadViewUtils.isModelOnBeam(loadModelEx.position1, beamView.beamLength!.Value);
            var p2IsOnBeam = LoadViewUtils.isModelOnBeam(loadModelEx.position2, beamView.beamLength.Value);

            // Relays of whether the loads are in bounds or not.
            var substantialDisplacement = !p1IsOnBeam || !p2IsOnBeam;
            var fullyOffBeam = !p1IsOnBeam && !p2IsOnBeam;
            loadView.isTrimmedOff = substantialDisplacement;
            loadView.isOnBeamCenterline = true;

            // Left or right is decided by position1 alone. For example, on a 10-unit beam, ends at
            // -1 and 12 are pinned left, and ends at 11 and 12 are pinned right.
            var isTrimmedOffLeft = fullyOffBeam && loadModelEx.position1.ValueInDefaultUnits <= 0;
            var isTrimmedOffRight = fullyOffBeam && !isTrimmedOffLeft;

            // Get the place on the screen where the load origin is situated. This may be further modified to clamp it depending on beam trimming status.
            loadView.nextState.screenLoadOrigin =
                isTrimmedOffLeft ? beamView.trimmedLoadLocationLeft :
                    isTrimmedOffRight ? beamView.trimmedLoadLocationRight :
                    GridClampHelper.distortPointLocation(beamView, Vector.ofValues(beamView.toScreenCoordinates(loadModelEx.position1.ValueInDefaultUnits), beamView.screenBeamCenter), loadView.nextState.screenTouchDistanceToBeam);

            loadView.nextState.screenLoadOrigin2 =
                isTrimmedOffLeft ? beamView.trimmedLoadLocationLeft :
                    isTrimmedOffRight ? beamView.trimmedLoadLocationRight :
                    GridClampHelper.distortPointLocation(beamView, Vector.ofValues(beamView.toScreenCoordinates(loadModelEx.position2.ValueInDefaultUnits), beamView.screenBeamCenter), loadView.nextState.screenTouchDistanceToBeam);

            // Can't be these distances without movement.
            loadView.initialScreenDistanceBetweenOrigins = 0;

            // Update load view magnitude.
            double m1 = loadModelEx.magnitude1.ValueInDefaultUnits;
            double m2 = loadModelEx.magnitude2.ValueInDefaultUnits;

            var sign = LoadViewUtils.getForceConventionSign(m1);
            var sign2 = LoadViewUtils.getForceConventionSign(m2);

            loadView.nextState.screenSign = sign;
            loadView.nextState.screenMagnitudeAbs = Math.Abs(m1);
            loadView.nextState.angle = transformRotation(loadModelEx.angle);
            loadView.nextState.screenSign2 = sign2;
            loadView.nextState.screenMagnitude2Abs = Math.Abs(m2);
        }

        /// <summary>
        /// A null angle becomes π/2 radians, the same 90 degrees that LabelViewFactory shows.
        /// </summary>
        private static double transformRotation(value_with_units? r) {
            return r != null ? r.Value.ValueInDefaultUnits : Math.PI / 2;
        }
    }
}
