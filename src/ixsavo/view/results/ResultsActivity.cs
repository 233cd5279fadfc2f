/*
 * Shows one results page of a stored design revision. The activity builds a
 * BeamDesignViewController, loads the revision named in its context when the view model updates,
 * and routes the controller's notifications into the ResultsPanel-based view. The view adds a
 * hidden numpad that the controller's input focus logic drives; in numpad mode the selected page
 * is shortened by the numpad's height. Key presses go from the activity through the view to the
 * controller.
 */
namespace ixsavo.view.results;

using System;
using jalrofen.utils;
using jalrofen.drawing;
using jalrofen.view;
using jalrofen.app;
using jalrofen.config;
using ixtaro.numerics;
using ixtaro.strings;
using jalrofen.core.config;
using ixsavo.model.solver;
using ixsavo.model.design;
using ixsavo.view.design.plot;
using ixsavo.view.design.plot.ruler;
using ixsavo.model.equations;
using jalrofen.system;
using ixsavo.view.min.plot;
using ixsavo.limitchecks;
using ixsavo.view.design.controller;
using ixsavo.view.client;
using jalrofen.apps.nls;
using ixsavo.view.material;
using ixsavo.view.app;
using frame.model.@file;
using ixsavo.view.design.resultspanel;
using ixsavo.view.settings;
using ixsavo.view.design.numpad;
using ixsavo.view.crosssections.library;
using ixsavo.model.limitchecks;
using jalrofen.core;
using ixsavo.view.design.equations;
using beamer.model;
using jalrofen.util;

/// <summary>
/// Names the page to show and the stored revision to load. frameHandle is optional and is passed
/// through to the revision load.
/// </summary>
internal struct results_activity_context
{
    public String viewName { get; set; }
    public String collection { get; set; }
    public String designId { get; set; }
    public String revisionId { get; set; }
    public (String, String, String)? frameHandle { get; set; }
}

internal class ResultsActivity : PortableController<ResultsActivityView>
{
    private BeamDesignViewController designViewController;

    /// <summary>
    /// The controller is created once and shared with the view, so both work from the same model
    /// and focus state.
    /// </summary>
    public override void create()
    {
        base.create();
        designViewController = new BeamDesignViewController(true, true, null, null, true)
        {
            userContext = this.userContext,
        };
        var initialTheme = IxsavoPresentation.Current.lightThemeAlpha;
        this.view = new ResultsActivityView()
        {
            controller = designViewController,
            backgroundColor = initialTheme.solidBackground,
        };
    }
    public override void initView()
    {
        base.initView();
        // The context must be present, since .Value throws otherwise.
        var context = this.maybeGetContext<results_activity_context>().Value;
        this.view.displayPage(context.viewName);
    }
    public override void onUpdateViewModel()
    {
        base.onUpdateViewModel();
        var context = this.maybeGetContext<results_activity_context>().Value;
        // The revision is loaded first. Settings are then copied, the user's length units are read
        // from the controller, and the vertical ruler is placed at zero in those units for both
        // its position and its right-side labels.
        designViewController.viewRevisionStart(context.collection, context.designId, context.revisionId, context.frameHandle);

        designViewController.copyModelSettingsToControllers();
        var length_units = designViewController.userUnits["length"];
        designViewController.verticalRulerModel = new RulerPseudoModel() { position = new value_with_units(0, length_units), rightSideDisplayUnits = length_units };
    }

    /// <summary>
    /// Each notifier is fired before its callback is attached and before the base wiring runs.
    /// propagateRangeToResultsPanel is fired but gets no callback here. The vertical diagram
    /// callback substitutes the default value for a null update.
    /// </summary>
    public override void wireEvents()
    {
        this.view.onGoBack = backButtonPressed;

        designViewController.propagateToEquations.fireImmediate();
        designViewController.propagateToResultsPanel.fireImmediate();
        designViewController.updateRulerInResultsPanel.fireImmediate();
        designViewController.updateVerticalDiagramsInResultsPanel.fireImmediate();
        designViewController.propagateVerticalDiagramRulerToResultsPanel.fireImmediate();
        designViewController.propagateRangeToResultsPanel.fireImmediate();

        designViewController.propagateToEquations.callback = this.view.receivePropsUpdate;
        designViewController.propagateToResultsPanel.callback = this.view.receivePropsUpdate;
        designViewController.updateRulerInResultsPanel.callback = this.view.receivePropsUpdate;
        designViewController.updateVerticalDiagramsInResultsPanel.callback = u => this.view.receivePropsUpdate(u ?? default);
        designViewController.propagateVerticalDiagramRulerToResultsPanel.callback = this.view.receivePropsUpdate;

        base.wireEvents();
    }

    public override void unwireEvents()
    {
        base.unwireEvents();
        this.view.onGoBack = null;
        designViewController.propagateToEquations.callback = null;
        designViewController.propagateToResultsPanel.callback = null;
        designViewController.updateRulerInResultsPanel.callback = null;
    }

    /// <summary>
    /// Key input is forwarded through the view to the design controller's handleKeypress, and that
    /// result is returned.
    /// </summary>
    public override bool onKeyInput(string? characters, SpecialKey? specialKey)
    {
        return view.onKeyInput(characters, specialKey);
    }
}

internal class ResultsActivityView : ResultsPanel
{
    /// <summary>
    /// The numpad starts hidden. The input focus controller receives it in wireEvents and controls
    /// whether numpad mode is on.
    /// </summary>
    HookableNumpadView numpad;

    public override void create()
    {
        base.create();

        numpad = new HookableNumpadView()
        {
            hidden = true,
        };

        this.addSubviews(numpad);
    }

    public override void wireEvents()
    {
        base.wireEvents();
        // Handing over the numpad and the two callbacks lets the focus controller request layout
        // and clear interaction on this view. unwireEvents sets them back to null.
        this.controller.inputFocusController.numpad = this.numpad;
        this.controller.inputFocusController.updateNumpadLayout = handleNumpadLayoutRequest;
        this.controller.inputFocusController.requestViewsToClearInteraction = this.triggerClearInteractionConditionally;
    }

    public override void unwireEvents()
    {
        base.unwireEvents();
        this.controller.inputFocusController.numpad = null!;
        this.controller.inputFocusController.updateNumpadLayout = null;
        this.controller.inputFocusController.requestViewsToClearInteraction = null;
    }

    /// <summary>
    /// The numpad is laid out first over the whole view so that its height is current. In numpad
    /// mode the selected page then loses that height; for example, an 800-high page with a 300-high
    /// numpad becomes 500 high.
    /// </summary>
    public override void LayoutSubviews()
    {
        base.LayoutSubviews();

        rectangle all_bounds = this.frame.OfSameSize();
        NumpadLayout.layoutNumpad(this.numpad, all_bounds, this.controller.inputFocusController.isNumpadMode, BeamDesignViewController.isHorizontalPhoneWithRightEdgeNumpad, false);

        var selectedPage = this.selectedPage;
        if (this.controller.inputFocusController.isNumpadMode && selectedPage != null)
        {
            var existingBounds = selectedPage.frame;
            selectedPage.frame = new rectangle(x: existingBounds.X, y: existingBounds.Y, width: existingBounds.Width, height: existingBounds.Height - this.numpad.frame.Height);
        }
    }

    /// <summary>
    /// On Android and the u platform the layout is applied at once. Elsewhere, LayoutSubviews runs
    /// inside an animation that is started asynchronously.
    /// </summary>
    private void handleNumpadLayoutRequest()
    {
        // Suppress animation on Android because Android's animation engine doesn't match ours.
        if (Platform.Current.Device.platform == DevicePlatform.Android || Platform.Current.Device.platform == DevicePlatform.u)
        {
            relayout();
        }
        else
        {
            Promise.Nothing.animateUIView(LayoutSubviews).executeAsync();
        }
    }

    /// <summary>
    /// This view's interaction is cleared before the focus controller clears focus for the sender.
    /// </summary>
    public override void onClearPortableFocus(FocusableView sender)
    {
        this.triggerClearInteractionConditionally(sender);
        this.controller.inputFocusController.clearPortableFocus(sender);
    }

    public bool onKeyInput(string? characters, SpecialKey? specialKey)
    {
        return this.controller.handleKeypress(characters, specialKey);
    }
}
