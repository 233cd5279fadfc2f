using beamer.common.render;
using beamer.model.render;
using jalrofen.drawing;
using jalrofen.utils;
using jalrofen.vectors;

namespace beamer.view.render
{
    /// <summary>
    /// Compute translation matrices for Sections.
    /// </summary>
    internal class SectionLayoutService
    {
        public SectionDrawingService drawer { get; set; }
        public Matrix computeTransform(BeamSprite sprite, SectionLayoutOptions layoutOptions, double? screenLengthScale = null)
        {
            // Without a shape there is nothing to fit, so identity is returned.
            if (!sprite.rasterized.HasValue)
                return Matrix.Identity;

            var settings = sprite.stylesheet;

            var rawCrossSectionPath = rasterized_path.unwrap(sprite.rasterized.Value.shape);
            // Sizing uses the reference path when one is given and the shape's own path otherwise.
            var referenceCrossSectionPath = sprite.referenceRasterizedPath == null ? rawCrossSectionPath : rasterized_path.unwrap(sprite.referenceRasterizedPath);

            // This branch also requires screenBeamLeft, screenBeamCenterY and screenLengthScale to
            // have values.
            if (layoutOptions.screenBeamWidth != null)
                return computeTransformForBeamRectangle(layoutOptions, referenceCrossSectionPath, layoutOptions.screenBeamWidth.Value, (layoutOptions.screenBeamLeft.Value, layoutOptions.screenBeamCenterY.Value), screenLengthScale);

            return computeTransformForClientRectangle(settings, layoutOptions, rawCrossSectionPath, referenceCrossSectionPath, sprite.referenceDimensions);
        }


        private Matrix computeTransformForBeamRectangle(SectionLayoutOptions options, point[][] referenceCrossSectionPath,
                                                        double screenBeamWidth, Vector screenLeftEndpoint, double? screenBeamLengthScale)
        {
            // This writes options.beamLengthWorld, which later drawing reads, so it must run
            // first.
            var factor = screenBeamLengthScale.Value;

            //scale, and use it to compute our length in world units
            options.beamLengthWorld = screenBeamWidth / factor;

            //measure our unscaled bounds
            var polys = PolygonPipeline.extrude(referenceCrossSectionPath[0], 0.0, true, Matrix.Identity);
            // The bounds start empty and grow to hold all four corners of each quad.
            var bounds = rectangle.Nil2dSpace;
            foreach (var poly in polys)
            {
                bounds.expandToContainPoint(poly.a);
                bounds.expandToContainPoint(poly.b);
                bounds.expandToContainPoint(poly.c);
                bounds.expandToContainPoint(poly.d);
            }


            var directionTransform = new OrthoTransform(options.xaxis, options.yaxis, options.zaxis).Transform;
            // This offsets the point by half the scaled size so the section is centered on it.
            // Bounds of 20×10 with factor 2 shift it by (20, 10).
            var location = screenLeftEndpoint - bounds.Dimensions._2d * factor * 0.5;
             
            // Points multiply on the left, so steps apply left to right: orient, move the min
            // corner to the origin, scale, then place.
            return directionTransform
                * Matrix.Translation(-bounds.A._2d)
                * Matrix.Scaling(new Vector(factor, factor, 1))
                * Matrix.Translation(location);
        }

        private Matrix computeTransformForClientRectangle(SectionStylesheet settings, SectionLayoutOptions options, point[][] rawCrossSectionPath, point[][] referenceCrossSectionPath, ((double, double), (double, double))? referenceDimensions)  {

            // The inset shrinks with insetScale.
            var actualRectangle = options.clientRectangle.Inset(settings.ShapeInset * options.insetScale);
            // we have to transform a relatively raw crossSectionPath and then use its bounding box to determine
            // the appropriate matrix to scale and align it in the visible 2d space.
            var polys = PolygonPipeline.extrude(referenceCrossSectionPath[0], options.beamLengthWorld, true, Matrix.Identity);
            var bounds = rectangle.Nil2dSpace;
            foreach (var poly in polys)
            {
                bounds.expandToContainPoint(poly.a);
                bounds.expandToContainPoint(poly.b);
                bounds.expandToContainPoint(poly.c);
                bounds.expandToContainPoint(poly.d);
            }

            // The raw bounds measure the actual shape and are used only with referenceDimensions.
            var rawpolys = PolygonPipeline.extrude(rawCrossSectionPath[0], options.beamLengthWorld, true, Matrix.Identity);
            var rawbounds = rectangle.Nil2dSpace;
            foreach (var poly in rawpolys)
            {
                rawbounds.expandToContainPoint(poly.a);
                rawbounds.expandToContainPoint(poly.b);
                rawbounds.expandToContainPoint(poly.c);
                rawbounds.expandToContainPoint(poly.d);
            }

            // By default the reference bounds are fitted into the inset rectangle.
            var myScale = actualRectangle.fitScale(bounds);
            if (referenceDimensions != null)
            {
                // When the second pair's second value is larger, Y measures are used; otherwise X
                // measures are.
                var height = referenceDimensions.Value.Item2.Item2 > referenceDimensions.Value.Item1.Item2;
                var localDiff = height ? rawbounds.Dimensions.Y : rawbounds.Dimensions.X;
                var refTuple = referenceDimensions.Value;
                var refDiff = (height ? refTuple.Item2.Item2 : refTuple.Item1.Item2);
                var refMin = height ? refTuple.Item2.Item1 : refTuple.Item1.Item1;
                // Example: localDiff 50, refMin 10 and refDiff 80 give 0.5. The result is clamped
                // to [0.15, 1], and a negative refDiff gives 1.
                var coefficient = refDiff >= 0 ? (localDiff - refMin) / refDiff : 1.0;
                var clampedCoefficient = MathUtils.clamp(coefficient, 0.15, 1.0);

                var myDiff = height ? actualRectangle.Dimensions.Y : actualRectangle.Dimensions.X;
                // Example: myDiff 200, localDiff 50 and coefficient 0.5 give a scale of 2. A
                // negative localDiff gives 1.
                myScale = localDiff >= 0 ? myDiff / localDiff * clampedCoefficient : 1.0;

                // scale so that the bounding boxes share the same base scale
                // we fit the local (maybe) shape into the buffered bounds, then add a scale coefficient so things don't go to the end of the rectangle
                // note that we need to account for whether the beam is being displayed vertically and sanity check all the values.
            }

            var directionTransform = new OrthoTransform(options.xaxis, options.yaxis, options.zaxis).Transform;

            // The section's origin maps to the rectangle's center.
            return directionTransform
            * Matrix.Scaling(new Vector(myScale, myScale, 1))
                * Matrix.Translation(actualRectangle.Center._2d);
        }
    }
}
