/*
 * Draws every frame connection as a beam on the editor canvas and reports where each one landed.
 * Each connection is built once: its end nodes are projected to screen, its cross-section is
 * rasterized into a sprite, deflection plots bend that sprite, and the result is either
 * depth-tagged polygons or, when the sprite has no rasterized faces, a plain line path. Polygons
 * from all beams are then drawn together in depth order, with opacity and pen chosen from the
 * current connection, node or hinge selection, and the line-only beams are stroked afterwards. The
 * returned tuples carry screen endpoints plus a world-space hit rectangle and transform for each
 * connection.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using jalrofen.util.collections;
using jalrofen.drawing;
using jalrofen.vectors;
using frame.model.file;
using frame.model.api;
using frame.view.editor.view;
using ixtaro.frame.model;
using beamer.model.render;
using beamer.model.crosssection;
using beamer.model.shape;
using beamer.common.render;
using beamer.view.render;
using beamer.crosssection;
using ixsavo.model.design;
using ixsavo.view.beam;
using ixsavo.view.client;

namespace frame.view.editor.render
{
    static class BeamRender
    {
        /// <summary>
        /// Returns one entry per connection, in the order of model.frame.connections; start and end
        /// are screen points, while renderInfo holds a rectangle in beam-local world units and the
        /// rotation-then-translation that places it at node A.
        /// </summary>
        public static (
            string id,
            Vector start,
            Vector end,
            (rectangle rect, Matrix transform) renderInfo
        )[] drawBeams(
            IGraphics g,
            frame.model.file.FrameViewModel model,
            Dictionary<string, frame_beam_plots> beamPlotsLookup,
            double displacementsMultiplier,
            Matrix worldToScreen,
            string selectedConnection = null,
            SelectionState selection = null
        )
        {
            // Both lookups are indexed directly inside buildBeam, so every node id and connection
            // id referenced by a connection must be present in them.
            var nodesLookup = model.frame.nodes.map(a => (a.id, a)).toDictionary();
            var beamsLookup = model.beams.map(a => (a.Item1.id, a)).toDictionary();
            var stylesheet = BeamViewStyles.editable;

            (
                string id,
                string nodeA,
                string nodeB,
                Vector start,
                Vector end,
                IEnumerable<PathPolygon> polygons,
                GraphicsPath graphicsPathOrNull,
                (rectangle, Matrix) renderInfo
            ) buildBeam( frame.model.file.frame_connection frame_connection_parameter)
                {
                // Produces everything needed to draw one connection without drawing it, so
                // polygons from all beams can later be depth-sorted together.
                var a = frame_connection_parameter;
                var nodeStart = nodesLookup[a.nodeA];
                var nodeEnd = nodesLookup[a.nodeB];
                var pA = nodeStart.location.toVector();
                var pB = nodeEnd.location.toVector();

                var start = RenderUtils.toScreen(worldToScreen, pA);
                var end = RenderUtils.toScreen(worldToScreen, pB);

                var beam = beamsLookup[a.id];
                // The cross-section model is optional; map rasterizes only when a model exists, so
                // shapeOrNull stays empty otherwise and the sprite is built without a shape.
                var shapeOrNull = ixsavo.view.client.CrossSectionClient.createModel(
                    beam.Item2,
                    beam.Item1.crossSection
                ).map(
                    (b) => {
                        ref readonly var shape = ref b.Item1;
                        ref readonly var section = ref b.Item3;
                        var rasterQuality = RasterQuality.drawing_high;
                        return ixsavo.view.client.CrossSectionApi.rasterizeForDrawing(
                            shape,
                            section,
                            rasterQuality
                        );
                    }
                );

                //length in screen units
                var length = (end - start).Magnitude;

                // The angle comes from the world-space vector rather than the screen one, so the
                // sprite rotation follows the model geometry.
                var vector = pB - pA;
                var angle = vector.Angle;
                var (sprite, layoutOptions) = BeamSpriteService.createBeamSprite(
                    start.X,
                    length,
                    start.Y,
                    beam.Item1,
                    stylesheet,
                    shapeOrNull,
                    null
                );
                layoutOptions.worldTransform = Matrix.RotationX(-angle);
                var beamWorldLength = vector.Magnitude;

                // Screen units per world unit along this beam; for example a 4-unit beam spanning
                // 200 screen units gives a zoom of 50.
                var zoom = length / beamWorldLength;

                layoutOptions.beamLengthWorld = beamWorldLength;
                var projection = SectionRenderingService.instance.transformer.computeTransform(
                    sprite,
                    layoutOptions,
                    zoom
                );

                // do not draw the centerline
                sprite.drawCenterline = false;

                // Screen length of one world unit along x, used to turn plotted vertical
                // deflections into screen distances; only the x axis is measured.
                var metersOrInchesOnScreen = (RenderUtils.toScreen(worldToScreen, Vector.ofValues(1, 0, 0))
                    -
                    RenderUtils.toScreen(worldToScreen, Vector.ofValues(0, 0, 0))
                    ).Magnitude;

                var plots = beamPlotsLookup.maybeGet(a.id);

                // Deflection is negated and scaled by both the user multiplier and the unit size:
                // multiplier 10, 100 screen units per world unit and a deflection of 0.002 give
                // -2. Without plots this is a two-sample zero curve, so the beam stays straight.
                var bendY = plots == null ? Vector.ofValues(0, 0) :
                    -displacementsMultiplier *
                    metersOrInchesOnScreen *
                    plots.Value.deflectionY;

                // Adds the scaled lateral deflection to evenly spaced positions from 0 to the
                // world length, one per plot sample, so each sample becomes a displaced position
                // along the beam; with 3 samples on a length-2 beam the base positions are 0, 1
                // and 2.
                var bendZ = plots == null ? null :
                    displacementsMultiplier * plots.Value.deflectionX +
                    Vector.Linear(0, beamWorldLength, plots.Value.deflectionX.Length);

                // Dividing by the world length normalizes those positions, turning the base ramp
                // 0, 1, 2 into 0, 0.5, 1; it stays null without plots, as bendZ does.
                var gradientZ = bendZ == null ? null : bendZ / beamWorldLength;

                var bender = new QuadRenderer(
                    bendY,
                    gradientZ
                );

                // Maps sprite face points into a frame aligned with the beam: the sprite's world
                // rotation, then its layout axes, then a Z rotation by the beam angle.
                var faceToHitRect = layoutOptions.worldTransform *
                    new OrthoTransform(
                        layoutOptions.xaxis,
                        layoutOptions.yaxis,
                        layoutOptions.zaxis
                    ).Transform *
                    Matrix.RotationZ(angle);

                // The mapping runs only when the sprite has rasterized faces; otherwise paths is
                // null and the beam falls back to a line further down.
                var paths = sprite.rasterized.map(bu =>
                {
                    // The bounding box is taken from the first path of the face list only.
                    var hitRect = rectangle.WrapperFor(
                        bu.Item1[0].path.map(
                            (point) => (point._3d * faceToHitRect).ToPoint()
                        ).toArray()
                    );
                    // x always spans the full world length regardless of the face bounds, and y
                    // starts at the negated bottom, flipping the box vertically.
                    var hitRectLocal = new rectangle(
                        0,
                        -hitRect.Bottom,
                        beamWorldLength,
                        hitRect.Height
                    );

                    // End deflections are passed separately as first/last pairs, each null when
                    // its plot is missing.
                    var polygons = PolygonPipeline.generate(
                        bu.Item1,
                        sprite.stylesheet,
                        layoutOptions,
                        projection,
                        bender,
                        bendZ == null ? null : ((double, double)?)((bendZ.First, bendZ.Last)),
                        plots?.deflectionY == null ? null : ((double, double)?)((displacementsMultiplier * plots.Value.deflectionY.First, displacementsMultiplier * plots.Value.deflectionY.Last))
                    );
                    // The first two polygon groups are merged into one sequence; the third item is
                    // carried along, but buildBeam later returns only the merged polygons.
                    return (
                        (polygons.Item1.concat(polygons.Item2),
                        polygons.Item3),
                        hitRectLocal
                    );
                });

                // graphicsPath is non-null only when paths is null; such beams get an empty
                // polygon list and are stroked after all polygons are drawn.
                var graphicsPath = paths == null ?
                    LinePipeline.createLine(
                        layoutOptions,
                        bender
                    ) :
                    null;

                // Rotate about Z, then translate to node A in world coordinates; a line-only beam
                // gets a zero-height rectangle spanning its world length.
                var transform = Matrix.RotationZ(angle) * Matrix.Translation(pA);
                var renderInfo = (
                    paths == null ? new rectangle(0, 0, beamWorldLength, 0) : paths.Value.Item2,
                    transform
                );

                return (
                    a.id,
                    a.nodeA,
                    a.nodeB,
                    start,
                    end,
                    paths == null ? Array.Empty<PathPolygon>() : paths.Value.Item1.Item1,
                    graphicsPath,
                    renderInfo
                );
            }

            Func<frame.model.file.frame_connection, bool> isSelectedConnection = (a) =>  a.id == selectedConnection;
            // Null when nothing is selected or no connection has that id; SingleOrDefault throws
            // if several connections share the id.
            var selectedConnectionObj = selectedConnection == null ? null :
                model.frame.connections.filter(isSelectedConnection).SingleOrDefault();

            // True only when no connection, node or hinge is selected; it is re-evaluated for
            // every polygon drawn.
            Func<bool> noSelection = () => {
                var anyNodeIsSelected = selection?.selected != null;
                var anyHingeIsSelected = selection?.selectedHingeNode != null;

                return selectedConnection == null && !anyNodeIsSelected && !anyHingeIsSelected;
            };

            // Matches the selected connection only while no node is selected; the hinge selection
            // is not consulted here.
            Func<string, bool> isSelectedWithoutNode = (id) => {
                var nodeSelected = selection?.selected == null && selectedConnection != null && id == selectedConnection;
                return nodeSelected;
            };
            Func<string, bool> isSelectedWithNode = (id) => {
                var isDeselectableShaft = selection?.selected != null && selectedConnection != null && id == selectedConnection;
                return isDeselectableShaft;
            };
            Func<string, bool> isSelectedBeam = (id) => {
                var beamSelected = selectedConnection != null && id == selectedConnection;
                return beamSelected;
            };
            // A beam counts as connected when either end equals the selected node or the selected
            // hinge node; the selected beam itself is excluded.
            Func<string, string, string, bool> isConnectedToSelectedNode = (id, nodeA, nodeB) => {
                var connectedToNodeSelection = selection?.selected;
                var connectedToHingeSelection = selection?.selectedHingeNode;

                var beamNotSelected = id != selectedConnection;
                var nodeIsConnected = (
                    nodeA == connectedToNodeSelection ||
                    nodeB == connectedToNodeSelection ||
                    nodeA == connectedToHingeSelection ||
                    nodeB == connectedToHingeSelection
                );
                var beamIsConnected = (
                    beamNotSelected &&
                    nodeIsConnected
                );
                return beamIsConnected;
            };
            // Shares a node with the selected connection; this depends on selectedConnectionObj,
            // so it is false when the selected id matched no connection.
            Func<string, string, string, bool> isConnectedToSelectedBeam = (id, nodeA, nodeB) => {
                var beamNotSelected = id != selectedConnection;
                var otherConnectionIsSelected = selectedConnectionObj != null;
                var shaftConnected = (
                    beamNotSelected &&
                    otherConnectionIsSelected &&
                    (
                        nodeA == selectedConnectionObj.nodeA ||
                        nodeB == selectedConnectionObj.nodeA ||
                        nodeA == selectedConnectionObj.nodeB ||
                        nodeB == selectedConnectionObj.nodeB
                    )
                );
                return shaftConnected;
            };
            Action<(string, string, string, PathPolygon)> drawBeamPolygon = (a) => {
                var unselected = 0.8;
                var selected = 1.0;
                // First match wins: no selection gives 0.8, the selected beam with no node
                // selected 1.0, the selected beam while a node is also selected 0.5, a beam
                // sharing a node with the selected node, hinge or beam 0.1, and anything else 0.0,
                // which hides it.
                var opacity = noSelection() ? unselected :
                    (
                        isSelectedWithoutNode(a.Item1) ? selected :
                        (
                            isSelectedWithNode(a.Item1) ? 0.5 :
                            (
                                isConnectedToSelectedNode(a.Item1, a.Item2, a.Item3) || isConnectedToSelectedBeam(a.Item1, a.Item2, a.Item3)?
                                0.1 : 0.0
                            )
                        )
                    )
                ;
                // Overwrites the polygon's own pen, so whenever something is selected every beam
                // except the selected one loses its outline.
                a.Item4.pen = (noSelection() || isSelectedBeam(a.Item1)) ? a.Item4.pen : null;
                PolygonPipeline.drawPolygon(a.Item4, g, true, opacity);
            };


            var allBeams = model.frame.connections.map(
                a => buildBeam(a)
            ).toArray();
            var allPolygons = allBeams
                .flatMap(
                    _ =>
                        _.polygons.map(poly => (_.id, _.nodeA, _.nodeB, poly))
                ).toArray();
            // Polygons from all beams are sorted by descending depth, so larger depths are drawn
            // first and overdrawn by later ones; culled faces are skipped.
            var visiblePolygons = allPolygons
                .OrderByDescending(a => a.poly.depth)
                .filter(a => !a.poly.culled);

            visiblePolygons.forEach(drawBeamPolygon);

            var crossSectionlessDashedBeamPen = FrameStyles.crossSectionlessDashedBeamPen;
            var crossSectionlessOutlinedBeamPen = FrameStyles.crossSectionlessOutlinedBeamPen;
            var crossSectionlessBeamPen = FrameStyles.crossSectionlessBeamPen;
            Action<(
                string id,
                string nodeA,
                string nodeB,
                Vector start,
                Vector end,
                IEnumerable<PathPolygon> polygons,
                GraphicsPath path,
                (rectangle rect, Matrix transform) renderInfo
            )
            > drawLineBeam = (a) => {

                // Line-only beams follow the same selection rules: outlined when selected, dashed
                // when attached to the selected node, hinge or beam, plain otherwise; unlike
                // polygons they are never hidden.
                var pen = isSelectedBeam(a.id) ?
                    crossSectionlessOutlinedBeamPen : isConnectedToSelectedNode(a.id, a.nodeA, a.nodeB) || isConnectedToSelectedBeam(a.id, a.nodeA, a.nodeB) ? crossSectionlessDashedBeamPen : crossSectionlessBeamPen;
                g.DrawPath(pen, a.path);
            };
            // Item7 is the graphics path, set only for beams without rasterized faces.
            allBeams
                .filter((a) => a.Item7 != null)
                .forEach(drawLineBeam);

            // Only the id, screen endpoints and render info leave this method; polygons and paths
            // are discarded once drawn.
            return allBeams.map(
                a => (a.id, a.start, a.end, a.renderInfo)
            )
            .toArray();
        }
    }
}
