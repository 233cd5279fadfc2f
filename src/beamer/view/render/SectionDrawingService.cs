/*
 * Renders a beam section from a BeamSprite. The bending curve drives a QuadRenderer, and
 * PolygonPipeline builds the faces, which are painted in Z order. After them come ruler lines,
 * front-face outlines, an optional centerline, centroid axes and far-end edge lines. A sprite
 * without a rasterized shape is drawn as a plain line instead. Ruler label data is handed back so
 * that labels can be drawn afterwards.
 */
using System;

using beamer.common.render;
using beamer.model.crosssection.binding;
using beamer.model.db;
using jalrofen.app;
using jalrofen.config;
using jalrofen.drawing;
using jalrofen.util.collections;
using jalrofen.vectors;

namespace beamer.view.render
{
    /// <summary>
    /// Draws a rasterized section from a BeamSprite, given layout and transformation matrix.
    /// </summary>
    internal class SectionDrawingService
    {
        public (Binding binding, label_render_info labelInfo)[]
            draw(IG graphicsFactory, IGraphics g, BeamSprite sprite, SectionLayoutOptions options,
                 Matrix projection, LightweightUserUnitsFacade userUnits, number_display_formatting notation,
                 shape_property_key? selectedColumn = null)
        {
            // Without a bending curve, a two-sample zero curve gives a straight beam, since
            // QuadRenderer spaces its X samples evenly from 0 to 1.
            var quadRenderer = new QuadRenderer(options.maybeBendingCurve ?? Vector.ofValues(0.0, 0.0));
            // With no rasterized shape there are no faces or rulers, so an empty array is returned
            // after the line fallback.
            if (!sprite.rasterized.HasValue)
            {
                drawBeamAsALine(g, sprite, options, quadRenderer);
                return Array.Empty<(Binding, label_render_info)>();
            }

            var polyStruct = PolygonPipeline.generate(sprite.rasterized.Value.shape, sprite.stylesheet, options, projection, quadRenderer);


            // front face is drawn first.
            var paths = polyStruct.frontpaths;

            var wallSegments = polyStruct.walls;
            var polygons = polyStruct.shapes;

            // Front paths sorted by Z come before all wall segments, so walls paint over them.
            var orderedPolygons = PolygonPipeline.orderByZ(paths).concat(wallSegments).toArray();

            var sssettings = sprite.stylesheet;
            // Wall edges depend only on the first shape's path angles; culled polygons are
            // skipped.
            bool enableWallEdges = DrawingUtils.isMinAngleBelowSharpThreshold(sprite.rasterized.Value.shape[0].path);
            orderedPolygons.filter(a => !a.culled).forEach(poly => PolygonPipeline.drawPolygon(poly, g, enableWallEdges));

            // Ruler lines are drawn over the faces, but their labels are only returned.
            var rulers = sssettings.drawRulers
                ? RulerDrawing.drawRulers(graphicsFactory, g, options.clientRectangle, projection, sprite, options, userUnits: userUnits, notation: notation, selectedColumn: selectedColumn)
                : Array.Empty<(Binding, label_render_info)>();

            if (sssettings.FrontFacePen != null)
            {
                foreach (var shape in polygons)
                {
                    // Each outline gets its own pen, modulated by insetScale.
                    var pen = new Pen(sssettings.FrontFacePen);
                    DrawingUtils.modulatePen(pen, options.insetScale);
                    g.DrawPath(pen, shape);
                }
            }

            if (sprite.drawCenterline)
            {
                var lines = LinePipeline.createLine(options, quadRenderer);
                g.DrawPath(sprite.stylesheet.crossSectionlessDeflectionLine, lines);
            }

            if (sprite.drawAxes)
                drawAxes(g, sprite, options, projection);


            // Edge endpoints are pushed to z = -beamLengthWorld and projected through the world
            // transform followed by the projection.
            if (sprite.rasterized.Value.edges != null)
            {
                var T = (options.worldTransform ?? Matrix.Identity) * projection;

                var frontFaceOffsetVerticalOffset = Vector.dim2;

                // The last bending-curve sample is added after projection as a vertical screen
                // shift, so the edges move with the end deflection. The shift is 0 without a
                // curve.
                frontFaceOffsetVerticalOffset.Y = options.maybeBendingCurve?.Last ?? 0.0;

                point drawFrontFaceOffsetLineEnd(point pt)
                {
                    return ((pt.asVector()._3d + Vector.ofValues(0, 0, -options.beamLengthWorld)) * T + frontFaceOffsetVerticalOffset._3d).ToPoint();
                }

                var points = sprite.rasterized.Value.edges.map(a => (drawFrontFaceOffsetLineEnd(a.start), drawFrontFaceOffsetLineEnd(a.end)));

                points.toArray().forEach(l =>
                {
                    // Edge lines are 3 wide, coloured as the front-face fill blended with white by
                    // 0.35. This needs FrontFaceFill to hold a value whenever edges exist.
                    var color = sprite.stylesheet.FrontFaceFill.Value.blend(0.35, colors.White);
                    var col = new Pen() { Color = color, Width = 3 };

                    g.DrawLine(col, l.Item1, l.Item2);
                });
            }

            return rulers;
        }


        private static void drawBeamAsALine(IGraphics g, BeamSprite sprite, SectionLayoutOptions options, QuadRenderer bender)
        {
            // Nothing is drawn unless both a screen beam width and a line pen are set.
            if (options.screenBeamWidth == null || sprite.stylesheet.crossSectionlessBeamLine == null)
                return;

            var lines = LinePipeline.createLine(options, bender);

            g.DrawPath(sprite.stylesheet.crossSectionlessBeamLine, lines);
        }

        /// <summary>
        /// The axes cross at the centroid projected by T and span the whole client rectangle, with
        /// a dot drawn at the centroid.
        /// </summary>
        private static void drawAxes(IGraphics g, BeamSprite sprite, SectionLayoutOptions options, Matrix T)
        {
            double scale = options.insetScale;
            var dims = options.clientRectangle;
            var font = Presentation.Current.SmallFont.Scaled(scale);

            var textBrush = sprite.stylesheet.axesPen.Color.asBrush();
            var axesPen = new Pen(sprite.stylesheet.axesPen);
            DrawingUtils.modulatePen(axesPen, options.insetScale);
            var centroid = (sprite.centroid * T)._2d;

            g.DrawLine(axesPen, dims.Left, centroid.Y, dims.Right, centroid.Y);
            g.DrawLine(axesPen, centroid.X, dims.Top, centroid.X, dims.Bottom);
            g.FillEllipse(sprite.stylesheet.axesPen.Color.asBrush(), rectangle.around(centroid, scale * Presentation.Current.fiveScaled));

            if (!options.drawCentroidAxisLabels)
                return;

            // For a rotation of 450, this gives 90, so swap is false. The horizontal line is then
            // labelled y and the vertical one x, while 0 or 180 give the reverse.
            int adjustedRotation = sprite.degreesClockwise % 360;

            bool swap = adjustedRotation == 0 || adjustedRotation == 180;
            var left = swap ? "x" : "y";
            var bottom = swap ? "y" : "x";

            // Each horizontal-axis label is drawn at both ends of its line, inset by
            // centroidLabelInset, and the vertical label at the top and bottom.
            g.DrawTopRightAlignedString(left, font, textBrush,
                                        dims.Right - options.centroidLabelInset, centroid.Y);

            g.DrawTopLeftAlignedString(left, font, textBrush,
                                       dims.Left + options.centroidLabelInset, centroid.Y);

            g.DrawTopLeftAlignedString(bottom, font, textBrush,
                                       centroid.X + Presentation.Current.MarginThird, dims.Top + options.centroidLabelInset);

            g.DrawString(bottom, font, textBrush,
                          centroid.X + Presentation.Current.MarginThird, dims.Bottom - options.centroidLabelInset);
        }


    }
}
