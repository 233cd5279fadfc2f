/*
 * Geometry helpers for dragging loads along a beam. They snap a position to a power-of-ten grid
 * sized to the screen and clamp it to the beam's range. They measure how far a screen point lies
 * from the beam as fractions between 0 and 1, and use that fraction to bend a point toward the
 * beam's centre line and to enlarge it. They also compute grid line index ranges and the pixel
 * spacing between lines.
 */
using jalrofen.app;
using jalrofen.utils;
using jalrofen.vectors;
using ixtaro.numerics;
using System;
using System.Linq;


namespace ixsavo.view.beam.controller {
    static class GridClampHelper {

        // Note: This call assumes newLocationValue is relative to the beam start.
        public static value_with_units snapAndClamp(
            value_with_units newLocationValue,
            double minInternalValue,
            double maxInternalValue,
            bool snapToGrid,
            double screenWidth) {

            unit_info displayUnits = newLocationValue.UserUnits;

            // Snapping is skipped once the value is already at or past the maximum, so such a
            // value is only clamped.
            if (snapToGrid && newLocationValue.ValueInDefaultUnits < maxInternalValue) {
                value_with_units minValueUserUnits = minInternalValue.withDisplayUnitsOf(displayUnits);
                value_with_units maxValueUserUnits = maxInternalValue.withDisplayUnitsOf(displayUnits);
                // The beam length in user units is the reference that sets the grid step.
                double beamLengthUserUnits = Math.Abs(maxValueUserUnits.ValueInUserUnits - minValueUserUnits.ValueInUserUnits);

                // Passing the screen width as the increment count makes the step about one pixel
                // of beam, rounded up to a power of ten. For example, a 10 m beam over 800 pixels
                // gives 10/800 = 0.0125, ceil(log10) = -1 and a step of 0.1, so 3.27 snaps to 3.3.
                // The count is floored at 1.
                newLocationValue = new value_with_units(snapValue(newLocationValue.ValueInUserUnits, beamLengthUserUnits, Math.Max((int) screenWidth, 1)), displayUnits);
            }

            // Clamping runs after snapping, so a snap cannot move the value outside [min, max];
            // the result keeps the caller's display units.
            return MathUtils.clamp(newLocationValue.ValueInDefaultUnits, minInternalValue, maxInternalValue).withDisplayUnitsOf(displayUnits);
        }

        private static double snapValue(double value, double refValue, int increments) {
            var base_ = 10;
            // Ceiling makes the step at least refValue/increments, never finer.
            var tenPower = Math.Ceiling(Math.Log(refValue / increments, base_));

            var incrementSize = Math.Pow(base_, tenPower);
            return snapValue(value, incrementSize);
        }

        public static double snapValue(double value, double increment) {
            // Math.Round uses round-half-to-even by default, so an exact tie goes to the even
            // multiple of the increment.
            return Math.Round(value / increment) * increment;
        }

        public static Vector distortPointLocation(BeamView beamView, Vector loadOrigin, DistanceToBeam dtb) {
            var x = loadOrigin.X;
            // Blends the Y value between the beam centre line and the load's own Y using the
            // overall fraction; X is left unchanged.
            var y = MathUtils.interpolate(dtb.fractionalDistanceToBeamOverall, beamView.screenBeamCenter, loadOrigin.Y);

            // Adds the beam's bending offset at this X so the point follows the deflected beam.
            y += beamView.getBendingOffsetForScreenX(loadOrigin.X);

            return Vector.ofValues(x, y);
        }

        public static double computeDistortedScaling(DistanceToBeam dtb, bool _isTrimmedOff) {
            // The scale runs from 1.0 on the beam to 2.0 at the full fraction; trimmed-off loads
            // stay at 1.0.
            return !_isTrimmedOff ? 1.0 + dtb.fractionalDistanceToBeamOverall : 1.0;
        }

        public static DistanceToBeam computeDistanceToBeam(BeamView beamView, Vector point) {
            var beamCenter = beamView.screenBeamCenter;

            var distanceX = 0.0;
            var clampWidthX = 44f;
            var clampStartOffset = 88f;

            // Force falloff in Y beginning at y_StartOfForceFalloffInPixels -> y_StartOfForceFalloffInPixels + forceFallOffInPixels.
            var forceFallOffDistanceInPixels = 55f;

            var distanceY = 0.0;
            var clampHeight = 176f;

            // Horizontal falloff starts clampHeight (176 px) past each beam end and ramps over
            // clampWidthX (44 px). For example, with beamB.X = 900, a point at X = 1098 gives
            // (1098 - 1076) / 44 = 0.5.
            if (point.X > beamView.beamB.X + clampHeight) {
                var deltaX = (point.X - beamView.beamB.X - clampHeight) / clampWidthX;
                distanceX = MathUtils.clamp(deltaX, 0.0, 1.0);
            }

            if (point.X < beamView.beamA.X - clampHeight) {
                var deltaX = (beamView.beamA.X - clampHeight - point.X) / clampWidthX;
                distanceX = MathUtils.clamp(deltaX, 0.0, 1.0);
            }

            // Vertical falloff is 0 within 88 px of the centre line and reaches 1 at 143 px; for
            // example, 110 px gives 22/55 = 0.4.
            var deltaY = (Math.Abs(point.Y - beamCenter) - clampStartOffset) / forceFallOffDistanceInPixels;
            distanceY = MathUtils.clamp(deltaY, 0.0, 1.0);

            // Combines both fractions as a Euclidean length capped at 1; for example, 0.6 and 0.8
            // give 1.0.
            var distance = MathUtils.clamp(Math.Sqrt(distanceX * distanceX + distanceY * distanceY), 0.0, 1.0);
            
            // This signed ratio is ±1 at 88 px. The threshold value clamps it to [-1, 1]. The
            // stretchy value rises from 0 to 1 as |ratio| goes from 0 to 1, falls back to 0 at 2
            // and stays 0 beyond that; for example, 1.5 gives 0.5.
            var stretchyIndicator = (point.Y - beamCenter) / clampStartOffset;
            var stretchyIndicatorClamped = MathUtils.clamp(stretchyIndicator, -1.0, +1.0);
            var stretchyIntensity = Math.Abs(stretchyIndicator) < 1.0
                ? Math.Abs(stretchyIndicator)
                : 2.0 - MathUtils.clamp(Math.Abs(stretchyIndicator), 1.0, 2.0);


            return new DistanceToBeam {
                fractionalDistanceToBeamX = distanceX,
                fractionalDistanceToBeamY = distanceY,
                thresholdIntensity = stretchyIndicatorClamped,
                stretchyIntensity = stretchyIntensity,
                fractionalDistanceToBeamOverall = distance
            };
        }

        public static (long iMin, long iMax, double minorSpacingPixels) calculateGridSpacing(
            double lowCoordinateBoundary, double screenDimension,
            double lowWorldCoordinate, double highWorldCoordinate,
            double worldIncrement) {

            var beamLength = Math.Abs(highWorldCoordinate - lowWorldCoordinate);
            var screenWidth = Math.Abs(screenDimension - lowCoordinateBoundary);
            // Gives the pixels per world increment. For example, a screen span of 0..800 over a
            // world span of 0..10 with increment 0.5 gives 40 px, iMin 0 and iMax 20.
            var minorLinePixelSpacing = screenWidth / beamLength * worldIncrement;

            var iMin = (long) Math.Floor(lowWorldCoordinate / worldIncrement);
            var iMax = (long) Math.Floor(highWorldCoordinate / worldIncrement);
            return (iMin, iMax, minorLinePixelSpacing);
        }
    }
}
