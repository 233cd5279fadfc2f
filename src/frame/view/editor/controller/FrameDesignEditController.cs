/*
 * Turns editor gestures and unit, notation and moment settings changes into new frame and beam
 * states, and hands each result to the owning view controller's apply method. Each method reads
 * the current model from that controller and builds a new frame record with helper calls or with
 * expressions. It then passes the frame to apply, with either a replacement beam array or null to
 * keep the current beams. Node drags apply with commit false while moving and with commit true
 * when released. The controller property is assigned by FrameDesignViewController's constructor
 * and must be set before any method runs.
 */
using frame.model.file;
using frame.view.client;
using frame.view.editor.view;
using jalrofen.app;
using jalrofen.apps.persistence;
using jalrofen.config;
using jalrofen.util;
using jalrofen.util.collections;
using ixsavo.model.design;
using ixsavo.view.client;
using ixsavo.view.client.dao;
using System;
using System.Linq;
using static jalrofen.app.user_context;

namespace frame.view.editor.controller;

internal class FrameDesignEditController
{
    public FrameDesignViewController controller { get; set; }

    /// <summary>
    /// Each public settings entry passes its one changed value and nulls for the other two, so one
    /// helper serves all three.
    /// </summary>
    public void onUnitSettingsChanged(LightweightUserUnitsFacade units) => _onSettingsChanged(units, null, null);
    public void onNotationSettingsChanged(number_display_formatting notation) => _onSettingsChanged(null, notation, null);
    public void onMomentSettingsChanged(bool flipMoment) => _onSettingsChanged(null, null, flipMoment);

    private void _onSettingsChanged(LightweightUserUnitsFacade units, number_display_formatting? notation, bool? flipMoment)
    {
        var _model = controller.model;
        // Only the format is replaced, and the beams argument of null keeps the current beam list
        // unchanged.
        var maybeDesign = _model.frame with
        {
            format = FormatModelController.writeFormatting(_model.frame.format, units, notation, flipMoment)
        };
        controller.apply(maybeDesign, beams: null);
    }


    public void addConnection(
        (string nodeId, vector_with_units position) start,
        (string nodeId, vector_with_units position) end,
        bool initHinged
        )
    {
        var _model = controller.model;
        var _context = controller.userContext;

        // Loads the frame's template beam and its cross-section, which seed the new connection.
        var (bs, cs) = FrameDesignLoadClient.loadTemplateBeam(controller.collection, _model.frame.id, _context);
        var section = cs;
        var geo = bs.crossSection;
        // When the template has a cross-section, it gets a fresh id and is committed, so the new
        // beam points at a section record under its own id rather than the template's.
        if (section is not null)
        {
            section.id = UuidService.randomBase64Uuid();
            PersistedModelUtils.commitRevision(section, out section);
            // GetValueOrDefault means a missing reference starts from the struct's default values
            // before the new id and revision are written into it.
            var update = geo.reference.GetValueOrDefault();
            update.id = section.id;
            update.revision = section.revision;
            geo = geo with
            {
                reference = update
            };
        }
        var template = new template_beam
        {
            geometry = geo,
            material = bs.material,
            section = section,
            enableWeight = bs.applyBeamWeight
        };

        // Adds the connection between the two node positions and persists it, returning the
        // updated frame file and the new beam.
        var (file, beam) = FrameModelHelper.addAndPersistConnection(controller.collection,
            _model.frame, start, end, _context, template, _model.frame.format.units, initHinged);

        // Appends the new beam after the existing ones, with its cross-section loaded from a path
        // built from collection, frame id and beam id.
        var beams = _model.beams.concat(new[] { (beam,
            CrossSectionLoadClient.maybeLoadCrossSection($"{controller.collection}/{_model.frame.id}/frame-beam/{beam.id}/cross-section",
            _context, beam.crossSection)) });

        controller.apply(file, beams.toArray());
    }

    public void deleteConnection(string id)
    {
        var _model = controller.model;
        // Deleting a connection can also remove nodes, so the beam list is filtered to the
        // connection ids that remain in the returned file.
        var file = FrameModelHelper.deleteConnectionAndCleanUpNodes(_model.frame, id);
        var newBeamIds = file.connections.map(ele => ele.id).ToHashSet();
        var beams = _model.beams.filter(ele => newBeamIds.Contains(ele.beam.id));
        controller.apply(file, beams: beams.toArray());

    }

    public void tryDeleteNode(string id)
    {
        var frame = FrameModelHelper.tryDeleteNode(controller.model.frame, id);
        controller.apply(frame, beams: null);
    }

    public void movingNode(string id, vector_with_units newLocation)
    {

        // During a drag both the helper and apply use commit false, so no revision is saved and
        // apply pushes nothing onto the undo history for intermediate positions.
        var result = FrameModelHelper.moveNodeAndPersistBeam(controller.collection,
            controller.model, id, newLocation, controller.userContext,
            commit: false
        );
        controller.apply(result.frame, result.beams, commit: false);
    }

    public void finishedMovingNode(string id, string? mergeId)
    {
        // On release, a non-null mergeId merges the dragged node into that node; otherwise the
        // move is finalised with no new location and commit true.
        var result = mergeId is not null
            ? FrameModelHelper.mergeNode(controller.model, id, mergeId)
            : FrameModelHelper.moveNodeAndPersistBeam(controller.collection,
                controller.model, id, null, controller.userContext, true);

        controller.apply(result.frame, result.beams, commit: true);
    }
    public string? splitNode(string beamId, string id, vector_with_units newLocation, bool commit)
    {
        // The new node id from the split is returned so the caller can keep working with it;
        // whether the result is committed is the caller's choice.
        var (newId, result) = FrameModelHelper.trySplitNode(controller.collection, controller.model, beamId, id, newLocation, controller.userContext);
        controller.apply(result.frame, result.beams, commit);
        return newId;
    }
    public void toggleHinge(string connectionId, string nodeId)
    {
        var frame = FrameModelHelper.toggleHinge(controller.model.frame, connectionId, nodeId);

        controller.apply(frame, beams: null);
    }

    public void toggleNodeConstraintX(string nodeId)
    {
        var file = FrameModelHelper.toggleNodeConstraintX(controller.model.frame, nodeId);
        controller.apply(file, beams: null);
    }
    public void toggleNodeConstraintY(string nodeId)
    {
        var file = FrameModelHelper.toggleNodeConstraintY(controller.model.frame, nodeId);
        controller.apply(file, beams: null);
    }
    public void toggleNodeConstraintRotationZ(string nodeId)
    {
        var file = FrameModelHelper.toggleNodeConstraintRotationZ(controller.model.frame, nodeId);
        controller.apply(file, beams: null);
    }

    // this is a function to handle when the beam IS changed in the
    // floating beam editor
    public void onBeamModelChangedInFrameEditor(string beamId)
    {
        var _model = controller.model;
        // Single throws unless exactly one beam has this id, and only that beam is committed and
        // saved.
        var committedBeam = _model.beams
            .Where(a => a.beam.id == beamId)
            .map(a => (beam: FrameDesignStoreClient.commitAndSave(controller.collection, _model.frame.id,
                    a.beam, controller.userContext), a.crossSection))
            .Single();

        var beams = _model.beams.map(a => a.beam.id == beamId ? committedBeam : a);

        // The matching connection takes the saved beam's revision so the frame references that
        // revision.
        var frame = _model.frame with
        {
            connections = _model.frame.connections.map(a => a.id != beamId ? a : a with
            {
                revision = committedBeam.beam.revision
            }).toArray()
        };

        controller.apply(frame, beams.toArray());
    }

    public void onBeamModelChangedInBeamPanel(BeamAnalysisModel design, PersistedCrossSectionModel? section)
    {
        var _model = controller.model;
        // The matching entry is replaced with JsonUtils clones of the panel's design and section.
        var beams = _model.beams.map(a => a.beam.id == design.id
            ? ((BeamAnalysisModel)JsonUtils.clone<BeamAnalysisFile>(design), JsonUtils.clone(section))
            : a);

        // Unlike the frame-editor path, nothing is saved here; the connection takes the revision
        // the design already carries.
        var frame = _model.frame with
        {
            connections = _model.frame.connections.map(a => a.id != design.id ? a : a with
            {
                revision = design.revision
            }).toArray()
        };

        controller.apply(frame, beams.toArray());
    }

}
