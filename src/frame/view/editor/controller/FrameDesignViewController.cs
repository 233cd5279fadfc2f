/*
 * Holds the frame editor's current view model and applies every new frame state through apply.
 * apply optionally commits the frame through the store client, replaces the model, records
 * committed frames in the undo history, pushes the model to the editor view and the throttled tool
 * panel, signals a revision change, and queues a solver run whose results go to
 * updateEditorResults. The constructor wires the edit, undo and external-file controllers back to
 * this instance. startEdit sets up the external file and the undo history and then loads the
 * persisted revision. userContext and updateEditorDom must be set before loading, because apply
 * calls updateEditorDom without a null check.
 */
using frame.model.api;
using frame.model.file;
using frame.view.client;
using frame.view.design.controller;
using jalrofen.app;
using jalrofen.config;
using jalrofen.system;
using jalrofen.utils;
using jalrofen.view;
using ixsavo.model;
using ixsavo.model.design;
using ixsavo.view.client.dao;
using ixsavo.view.controllers;
using ixsavo.view.design.controller;
using System;
using System.Threading.Tasks;
using static jalrofen.app.user_context;

namespace frame.view.editor.controller;

internal class FrameDesignViewController
{

    public readonly FrameDesignEditController edit;
    public readonly InputFocusController inputFocusController;
    private readonly FrameUndoHistoryController undo;

    public user_context userContext { get; set; }
    public string? collection { get; set; }

    // FrameViewModel
    public Action<FrameViewModel>? updateEditorDom { get; set; }
    public Action<(frame_results? results, frame_solver_output_flags flags)>? updateEditorResults { get; set; }

    public FrameExternalFileController externalFile;

    public FrameViewModel model = new FrameViewModel();
    public readonly ThrottledAction<FrameViewModel> updateToolPanel = new(50);
    public readonly ThrottledAction<string?> onSelectBeamInToolPanel = new(50);
    public Action onRevisionStateChanged = () => { };

    public bool displayingToolPanel { get; set; }

    public Action? onDrawMode;
    public Action? onMoveMode;
    public Func<bool> onDelete = () => false;

    public Func<string, string, Task<dialog_message_response>>? showErrorAlert;

    /// <summary>
    /// Passed to the solver queue on the next push and then cleared, so only the first calculation
    /// after startEdit carries true.
    /// </summary>
    private bool _isFirstCalculation = true;

    public (string collection, string id, string revision, string title) documentHandle => (collection!, model.frame.id, model.frame.revision,
            model.frame.title);

    /// <summary>
    /// The solver queue is created with a maximum size of one, and each queued closure reads
    /// this.model when it runs, so it solves the model current at that moment rather than the one
    /// from its own apply.
    /// </summary>
    private readonly QueuingCallbackThrottle queue = new("frame-solver-queue",
        maxQueueSize: 1
    )
    {
        sleepPeriodBetweenRequests = 50
    };

    public FrameDesignViewController()
    {
        edit = new FrameDesignEditController
        {
            controller = this
        };
        inputFocusController = new InputFocusController
        {
            onGetUnits = () => FormatModelController.readFormatting(model.frame.format).units,
            onGetNotation = () => FormatModelController.readFormatting(model.frame.format).notation
        };
        undo = new FrameUndoHistoryController
        {
            designViewController = this
        };

        externalFile = new FrameExternalFileController
        {
            controller = this
        };
    }

    public bool startEdit(string collection,
                            string id, (string owner, string collection, string id)? externalFile)
    {
        this.externalFile.init(externalFile);
        // The undo history is initialised first, and its persisted revision selects which revision
        // load opens.
        var persistedDesign = undo.initHistory(userContext, collection, id);
        _isFirstCalculation = true;
        return load(collection, id, persistedDesign.revision);
    }

    public bool load(string collection, string id, string? maybeRevision = null)
    {
        var frameGraph = FrameDesignLoadClient.maybeLoadFrameAndBeams(collection,
            id, maybeRevision, userContext);
        // The defensive check reports a null graph, and the explicit return still handles that
        // case by returning false.
        Conditions.defensive.notNull(frameGraph, "Expected not null", "fdvc-l-89");
        if (frameGraph is null)
        {
            return false;
        }
        this.collection = collection;
        // The loaded state is applied without commit, so opening a design neither saves a revision
        // nor adds a history entry.
        apply(frameGraph.frame, frameGraph.beams, commit: false);
        return true;
    }

    public void apply(FrameDesignFile frame,
        (BeamAnalysisModel beam, PersistedCrossSectionModel? crossSection)[]? beams = null,
        bool commit = true)
    {

        // With commit true the frame is saved; if tryCommitAndSave returns null, the uncommitted
        // frame is used and no history entry is pushed.
        var frameRes = commit
        ? FrameDesignStoreClient.tryCommitAndSave(collection!, frame,
            userContext)
        : null;

        var next = this.model with
        {
            frame = frameRes ?? frame,
            beams = beams ?? this.model.beams
        };
        model = next;

        if (frameRes is not null)
        {
            undo.pushToHistory(frameRes);
        }

        updateEditorDom!(next);

        updateToolPanel.invoke(next);

        onRevisionStateChanged();

        // Every apply, committed or not, queues a solver run.
        enqueueCalculation();
    }

    private void enqueueCalculation()
    {
        queue.push(() =>
        {
            var model = this.model;
            var (results, flags) = FrameSolverClient.solve(model.frame, model.beams);
            updateEditorResults?.Invoke((results, flags));
        }, _isFirstCalculation, false);

        _isFirstCalculation = false;
    }

    public bool handleKeypress(string? chars, SpecialKey? code)
    {
        // Undo and redo shortcuts are checked before any other key handling.
        if (undo.handleKeypress(chars, code))
        {
            return true;
        }

        if (code is SpecialKey key)
        {
            switch (key)
            {
                case SpecialKey.enter:
                case SpecialKey.esc:
                    jalrofen.utils.UIFrameworkUtils.clearAllFocus();
                    return true;
                case SpecialKey.backspace:
                case SpecialKey.delete:
                    {
                        // Backspace and delete count as handled only when onDelete returns true,
                        // and the default handler returns false.
                        if (onDelete())
                        {
                            return true;
                        }
                        return false;
                    }
            }
        }
        return false;
    }

    public void editUndo()
    {
        undo.editUndo();
    }
    public void editRedo()
    {
        undo.editRedo();
    }
    public (bool canUndo, bool canRedo) getUndoEnabledState()
    {
        return undo.getEnabledState();
    }

    public void displaySelectedBeamInToolPanel(string? maybeId)
    {
        onSelectBeamInToolPanel.invoke(maybeId);
    }
}
