/*
 * A panel that hosts one result chart page at a time under a navigation toolbar. It builds every
 * page hidden in create and, in wireEvents, links the pages and the shared design controller's
 * update channels to its receivePropsUpdate overloads. Each update is kept in a latest field and
 * forwarded only to the page on view. When displayPage brings up another page, all the cached
 * updates are replayed to it, so a page hidden during earlier updates still shows current data.
 * wireEvents and unwireEvents must be called as a pair, since the controller keeps the callbacks
 * set here.
 */
using System;
using jalrofen.drawing;
using jalrofen.view;
using ixsavo.limitchecks;
using ixsavo.model.calculation;
using ixsavo.model.equations;
using ixsavo.model.limits;
using ixsavo.model.plots;
using ixsavo.model.solver;
using ixsavo.view.app;
using ixsavo.view.components;
using ixsavo.view.design.controller;
using ixsavo.view.design.plot.bottomruler;
using ixsavo.view.design.resultspanel.panels;
using ixsavo.view.min.plot;

namespace ixsavo.view.design.resultspanel;

class ResultsPanel : PortableGroupView
{
    private SimpleNavigationTopToolbar topToolbar;

    private ShearPage shear;
    private TensileForcePage tensileForcePage;
    private CompressiveForcePage compressiveForcePage;
    private MomentPage moment;
    private SlopePage slope;
    private DeflectionPage deflection;
    private AxialDisplacementPage axialDisplacement;
    private ShearStressPage shearStressPage;
    private TopBendingStressPage topBendingStressPage;
    private BottomBendingStressPage bottomBendingStressPage;

    protected ResultPage? selectedPage;

    public BeamDesignViewController controller { get; set; }
    public Action onGoBack { get; set; }
    public Action onResultsPanelClosed { get; set; }

    public bool isEmbedded { get; set; }

    /// <summary>
    /// Maps a page key to its page. An unknown key returns null, and displayPage then shows no page
    /// and an empty title.
    /// </summary>
    private ResultPage? _tryGetPage(string name)
    {
        return name switch
        {
            "shear" => shear,
            "tensile-force" => tensileForcePage,
            "compressive-force" => compressiveForcePage,
            "moment" => moment,
            "slope" => slope,
            "deflection" => deflection,
            "deflection-x" => axialDisplacement,
            "shear-stress" => shearStressPage,
            "top-bending-stress" => topBendingStressPage,
            "bottom-bending-stress" => bottomBendingStressPage,
            _ => null
        };
    }

    public override void create()
    {
        base.create();
        topToolbar = new SimpleNavigationTopToolbar()
        {
            backButtonCaptionOverride = isEmbedded ? "\uf054" : null,
        };
        // Every page starts hidden and shares the one controller. displayPage un-hides at most one
        // at a time.
        shear = new ShearPage { controller = controller, hidden = true };
        tensileForcePage = new TensileForcePage { controller = controller, hidden = true };
        compressiveForcePage = new CompressiveForcePage { controller = controller, hidden = true };
        moment = new MomentPage { controller = controller, hidden = true };
        slope = new SlopePage { controller = controller, hidden = true };
        deflection = new DeflectionPage { controller = controller, hidden = true };
        axialDisplacement = new AxialDisplacementPage { controller = controller, hidden = true };
        topBendingStressPage = new TopBendingStressPage { controller = controller, hidden = true };
        bottomBendingStressPage = new BottomBendingStressPage { controller = controller, hidden = true };
        shearStressPage = new ShearStressPage { controller = controller, hidden = true };

        addSubviews(topToolbar, shear, tensileForcePage, compressiveForcePage, moment, 
            slope, deflection, axialDisplacement, topBendingStressPage, bottomBendingStressPage, shearStressPage);
    }

    public override void style()
    {
        base.style();
        backgroundColor = ShafterPresentation.Current.applicationPanelBackground;
    }

    public override void wireEvents()
    {
        base.wireEvents();
        shear.onGoBack = onGoBack;
        tensileForcePage.onGoBack = onGoBack;
        compressiveForcePage.onGoBack = onGoBack;
        moment.onGoBack = onGoBack;
        slope.onGoBack = onGoBack;
        deflection.onGoBack = onGoBack;
        axialDisplacement.onGoBack = onGoBack;
        shearStressPage.onGoBack = onGoBack;
        topBendingStressPage.onGoBack = onGoBack;
        bottomBendingStressPage.onGoBack = onGoBack;

        // The controller can close the current page itself through this delegate, for example from
        // the toolbar below when onGoBack is not set.
        controller.closeResultsPage = closePage;
        controller.propagateToResultsPanel.callback = receivePropsUpdate;
        controller.updateRulerInResultsPanel.callback = receivePropsUpdate;
        controller.propagateToEquations.callback = receivePropsUpdate;

        controller.propagateRangeToResultsPanel.callback = receivePropsUpdate;
        // A null vertical update becomes a default tuple whose items are all null, so the tuple
        // overload is still chosen.
        controller.updateVerticalDiagramsInResultsPanel.callback = u => receivePropsUpdate(u ?? default);
        controller.propagateVerticalDiagramRulerToResultsPanel.callback = receivePropsUpdate;

        // With no onGoBack handler, back closes the current page instead of leaving the panel.
        topToolbar.onGoBack = () =>
        {
            if (onGoBack is null)
                controller.closeResultsPage?.Invoke();
            else
                onGoBack();
        };
    }

    public override void unwireEvents()
    {
        base.unwireEvents();
        shear.onGoBack = null;
        tensileForcePage.onGoBack = null;
        compressiveForcePage.onGoBack = null;
        moment.onGoBack = null;
        slope.onGoBack = null;
        deflection.onGoBack = null;
        axialDisplacement.onGoBack = null;
        shearStressPage.onGoBack = null;
        topBendingStressPage.onGoBack = null;
        bottomBendingStressPage.onGoBack = null;

        // Set to an empty action rather than null, so callers that invoke it directly after
        // unwiring do nothing.
        controller.closeResultsPage = () => { };
        controller.propagateToResultsPanel.callback = null;
        controller.updateRulerInResultsPanel.callback = null;
        controller.propagateToEquations.callback = null;
        controller.propagateRangeToResultsPanel.callback = null;
        controller.updateVerticalDiagramsInResultsPanel.callback = null;
        controller.propagateVerticalDiagramRulerToResultsPanel.callback = null;
        topToolbar.onGoBack = null;
    }

    public override void LayoutSubviews()
    {
        base.LayoutSubviews();
        // An embedded panel ignores the screen safe area. Otherwise the left and right insets are
        // applied.
        var padding = isEmbedded ? new Padding() : UIFramework.Current.screenSafeAreaInsets;
        var renderFrame = frame.OfSameSize().Inset(new Padding { left = padding.left, right = padding.right });
        var topToolbarSize = topToolbar.getMinimumSize().Y;
        topToolbar.frame = new rectangle(renderFrame.X, renderFrame.Y, renderFrame.Width, topToolbarSize);
        // The page fills the area under the toolbar. For example, a 44-point toolbar and a render
        // frame with Bottom 600 give a page that starts 44 lower and is 556 tall.
        var innerRect = new rectangle(renderFrame.X, renderFrame.Y + topToolbarSize, renderFrame.Width,
            renderFrame.Bottom - topToolbarSize);
        if (selectedPage != null)
            selectedPage.frame = innerRect;
    }

    public void displayPage(string name, bool skipUpdates = false)
    {
        // The old page is saved first because _unhidePage overwrites selectedPage.
        var oldPage = selectedPage;
        var newPage = _unhidePage(name);
        selectedPage = newPage;
        // All six cached updates are replayed, then the page is redrawn. skipUpdates leaves the
        // page with whatever data it had.
        if (newPage != null && !skipUpdates)
        {
            newPage.receiveProps(latestUpdate);
            newPage.receiveProps(latestRulerUpdate);
            newPage.receiveProps(latestEquationsUpdate);
            newPage.receiveProps(latestBottomRulerUpdate);
            newPage.receiveProps(latestVerticalDiagramsUpdate);
            newPage.receiveProps(latestVerticalRulerUpdate);
            newPage.invalidateDiagrams();
        }

        topToolbar.title = newPage?.title ?? "";
        // The old page is hidden only after the new one is visible. Asking again for the page
        // already shown keeps it visible.
        if (oldPage != null && oldPage != newPage)
            oldPage.hidden = true;
        relayout();
    }

    private ResultPage? _unhidePage(string name)
    {
        selectedPage = _tryGetPage(name);
        if (selectedPage != null)
            selectedPage.hidden = false;
        return selectedPage;
    }

    /// <summary>
    /// Hides and deselects the current page, lays out again, then tells the owner through
    /// onResultsPanelClosed.
    /// </summary>
    private void closePage()
    {
        if (selectedPage != null)
            selectedPage.hidden = true;
        selectedPage = null;
        relayout();
        if (onResultsPanelClosed != null)
            onResultsPanelClosed();
    }

    /// <summary>
    /// The latest value from each channel. displayPage replays them so that a page shown later
    /// starts with current data.
    /// </summary>
    private diagrams_update latestUpdate;
    private horizontal_pointer_results? latestRulerUpdate;
    private PlotsBottomRulerViewModel latestBottomRulerUpdate;
    private (EquationPartition[] equations, bool usingAbsoluteCoords, solver_output_flags? flags) latestEquationsUpdate;
    private (internal_stress_vertical_plots?, max_internal_stress_vertical_plots?, limit_plot_vectors? , stress_ratios?) latestVerticalDiagramsUpdate;
    private vertical_pointer_results? latestVerticalRulerUpdate;

    public void receivePropsUpdate((EquationPartition[] equations, bool usingAbsoluteCoords, solver_output_flags? flags) a)
    {
        latestEquationsUpdate = a;
        selectedPage?.receiveProps(a);
    }

    /// <summary>
    /// A diagram update brings its pointer results with it, so both caches are updated and the page
    /// is redrawn at once.
    /// </summary>
    public void receivePropsUpdate((diagrams_update diagram_update, horizontal_pointer_results? results) update)
    {
        latestUpdate = update.diagram_update;
        latestRulerUpdate = update.results;
        selectedPage?.receiveProps(update.diagram_update);
        selectedPage?.receiveProps(update.results);
        selectedPage?.invalidateDiagrams();
    }

    public void receivePropsUpdate(horizontal_pointer_results? update)
    {
        latestRulerUpdate = update;
        selectedPage?.receiveProps(update);
    }

    public void receivePropsUpdate(PlotsBottomRulerViewModel update)
    {
        latestBottomRulerUpdate = update;
        selectedPage?.receiveProps(update);
    }

    public void receivePropsUpdate((internal_stress_vertical_plots?, max_internal_stress_vertical_plots?, limit_plot_vectors? , stress_ratios?) update)
    {
        latestVerticalDiagramsUpdate = update;
        selectedPage?.receiveProps(update);
    }

    public void receivePropsUpdate(vertical_pointer_results? update)
    {
        latestVerticalRulerUpdate = update;
        selectedPage?.receiveProps(update);
    }

    public void triggerClearInteractionConditionally(FocusableView excludedView)
    {
        selectedPage?.triggerClearInteractionConditionally(excludedView);
    }
}
