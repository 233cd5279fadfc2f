/*
 * Two undo-history variants reload the revision the base class moved to and hand it to the view.
 * The frame variant loads beam and section together and reports them as persisted. It then resumes
 * the design view in its current frame collection and frame. The plain variant loads only the
 * design and passes it to onResume with the id's first element.
 */
using System;
using frame.model.file;
using jalrofen.app;
using ixsavo.dao;
using ixsavo.model.design;
using ixsavo.view.client;
using ixsavo.view.controllers;

namespace ixsavo.view.design.controller;

class FrameBeamUndoHistoryController : UndoHistoryController {
    public BeamDesignViewController designViewController { get; set; }
    
    public override string? editUndo() {
        var undone = base.editUndo();
        // .Value requires the load to return a result. The revision string returned by the base
        // class selects what is loaded.
        var (bm, sec) = DesignFileLoadClient.maybeLoadBeamAndSection(userContext, id.Value, undone).Value;
        designViewController.onPersisted?.Invoke(bm, sec);
        designViewController?.resume(id.Value.Item1, bm, (designViewController.model.frameCollection, designViewController.model.frame));
        return undone;
    }

    public override string? editRedo() {
        var redone = base.editRedo();
        var (model, sec) = DesignFileLoadClient.maybeLoadBeamAndSection(userContext, id.Value, redone).Value;
        designViewController.onPersisted?.Invoke(model, sec);
        designViewController?.resume(id.Value.Item1, model, (designViewController.model.frameCollection, designViewController.model.frame));
        return redone;
    }
}

class BeamUndoHistoryController : UndoHistoryController {
    public Action<string, BeamAnalysisModel> onResume { get; set; }

    public override string? editUndo() {
        var undone = base.editUndo();
        // Unlike the frame variant, this one fires no persisted callback and loads no
        // cross-section.
        var model = maybeLoadBeamDesign(userContext, id.Value, undone);
        onResume?.Invoke(id.Value.Item1, model);
        return undone;
    }

    public override string? editRedo() {
        var redone = base.editRedo();
        var model = maybeLoadBeamDesign(userContext, id.Value, redone);
        onResume?.Invoke(id.Value.Item1, model);
        return redone;
    }

    public static BeamAnalysisModel maybeLoadBeamDesign(jalrofen.app.user_context userContext, (string, string) designId, string maybeRevision = null) => BeamDesignLoad.maybeLoadBeamDesign(userContext, designId, maybeRevision);
}
