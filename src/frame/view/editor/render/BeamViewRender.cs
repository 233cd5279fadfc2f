/*
 * Lays out and draws the beam view of each of the editor's beam controllers over the frame
 * drawing. Each view is placed from its screen endpoints in renderInfoLookup as a strip as long as
 * the beam and eight rows tall, centered on the midpoint and rotated to the beam direction. Unit
 * formatting comes from the frame model, and the stylesheet and read-only loads depend on which
 * beam is selected.
 */
using System.Collections.Generic;
using jalrofen.util.collections;
using jalrofen.drawing;
using jalrofen.vectors;
using frame.model.file;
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
using ixsavo.view.client.dao;

namespace frame.view.editor.render
{
    static class BeamViewRender
    {
        public static void renderBeamViews(
            IGraphics g,
            string selectedBeamId,
            frame.view.editor.view.dom _state,
            Dictionary<string, (Vector start, Vector end)> renderInfoLookup,
            SelectionState selection
        )
        {

            var editing = FrameBeamStylesheets.editing;
            var grayedOut = FrameBeamStylesheets.grayedOut;
            var neutral = FrameBeamStylesheets.neutral;

            // Height is eight rows of the current presentation and does not change with the beam
            // length or zoom.
            var beamRectHeight = 8f * jalrofen.app.Presentation.Current.RowHeight;

            _state.beamControllers.forEach(
                (a) => {
                    // The indexer throws when a controller id has no entry, so the lookup must
                    // cover every controller.
                    var renderInfo = renderInfoLookup[a.id];
                    var beamView = a.controller.view;

                    var beamHitRect = new rectangle(
                        0,
                        0,
                        (renderInfo.end - renderInfo.start).Magnitude,
                        beamRectHeight
                    );

                    // Formatting is reread from the frame model for every beam; Item1 supplies the
                    // units and Item2 the notation.
                    var formatting = FormatModelController.readFormatting(_state.model.frame.format);
                    beamView.notation = formatting.Item2;
                    beamView.userUnits = formatting.Item1;

                    // Neutral when no connection is selected, editing for the selected one, grayed
                    // out for all others.
                    beamView.stylesheet = selection.selectedConnection == null ? neutral : (
                        selection.selectedConnection == a.id ? editing : grayedOut
                    );


                    beamView.enableScreenPadding = false;
                    beamView.frontLayerScreenSize = beamHitRect.Dimensions;

                    // Read-only loads are enabled only for the beam whose id equals
                    // selectedBeamId, a parameter separate from the selection state.
                    beamView.enableReadOnlyLoads = (
                        selectedBeamId != null && (
                            a.id == selectedBeamId
                        )
                    );

                    // The screen direction angle is negated before drawing, and the view is
                    // centered on the midpoint of the two endpoints.
                    var angle = -(renderInfo.end - renderInfo.start).Angle;

                    beamView.draw(
                        g,
                        beamHitRect,
                        0.5 * (renderInfo.end + renderInfo.start),
                        angle
                    );
                }
            );
        }
    }
}
