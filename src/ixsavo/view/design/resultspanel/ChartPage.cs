/*
 * A base page for results charts that wraps a horizontal diagrams view in a vertical scroll view.
 * A subclass supplies the title and, in its constructor, the diagram helper that fills and styles
 * the plots. The owning panel pushes data through the receiveProps overloads: beam range and
 * results, pointer results, bottom-ruler range, and vertical cross-section diagrams. Each overload
 * copies the values into the diagrams view or the helper and then invalidates for a redraw. Layout
 * stacks the views in children from top to bottom and sizes the scrollable content to fit them.
 */
using System;
using jalrofen.app;
using jalrofen.drawing;
using jalrofen.util.collections;
using jalrofen.vectors;
using jalrofen.view;
using ixsavo.limitchecks;
using ixsavo.model.calculation;
using ixsavo.model.limits;
using ixsavo.model.plots;
using ixsavo.view.design.controller;
using ixsavo.view.design.editor;
using ixsavo.view.design.plot;
using ixsavo.view.design.plot.bottomruler;
using ixsavo.view.design.ruler;
using ixsavo.view.min.diagrams;
using ixsavo.view.min.plot;
using static ixsavo.view.beam.BeamViewStyles;

namespace ixsavo.view.design.resultspanel;

abstract class ChartPage : PortableVerticalScrollView
{
    protected DesignDiagramsView diagramsView;

    public BeamDesignViewController controller { get; set; }

    public Action onGoBack { get; set; }

    protected DesignVerticalDiagramsView? maybeVerticalDiagramsView { get; set; }

    public abstract string title { get; }

    /// <summary>
    /// Strength output follows App.Current.isPlus. It decides whether the diagrams view draws a
    /// separator and whether the top padding is 0.75 or 0.25 of a row height.
    /// </summary>
    protected bool enableStrengthOutput => App.Current.isPlus; 

    /// <summary>
    /// Starts as null and must be assigned by the subclass constructor before create runs, because
    /// create, style and the receiveProps methods call it straight away.
    /// </summary>
    protected DiagramViewHelper helper = null!;
    
    public override void create()
    {
        base.create();
        // Runs before the diagrams view is built because the plot layout read from helper.group
        // further down depends on it.
        helper.create();
        adjustForKeyboard = true;

        diagramsView = new DesignDiagramsView
        {
            focusContext = focusContext,
            controller = new DiagramsInteractionController
            {
                designViewController = controller,
                view = new DiagramsView
                {
                    plotsView =
                    {
                        DiagramHeight = 4 * Presentation.Current.RowHeight,
                    },
                    
                },
                rulerController = new RulerController
                {
                    unitSemantic = "length",
                },
                syncNumpadWithTouchUpdate = () => controller.inputFocusController.syncNumpadWithTouchUpdate(),
            },
            drawSeparator = enableStrengthOutput,
            padding = new Padding
            {
                top = enableStrengthOutput ? 0.75 * Presentation.Current.RowHeight : 0.25 * Presentation.Current.RowHeight,
            },
        };

        // Wiring has to happen after the whole object graph above is built, since it links the
        // interaction controller to the view and the ruler controller it was just given.
        diagramsView.controller.wireUp();
        diagramsView.controller.view.plotsView.plotViewsLayout = helper.group.getPlotLayout();
        addSubviews(new IPortableView[] { diagramsView }.notNull().toArray());
        // The views listed here are the ones LayoutSubviews stacks. A subclass that adds views
        // must replace this array and keep diagramsView first.
        children = new IPortableView[] { diagramsView };
    }

    public override void style()
    {
        base.style();
        padding = new Padding
        {
            bottom = Presentation.Current.RowHeight,
        };
        diagramsView.controller.view.stylesheet = editable;
        helper.style();
    }

    public override void LayoutSubviews()
    {
        base.LayoutSubviews();
        
        var renderSpace = renderFrame;
        var start = Vector.ofValues(0, renderSpace.Top);
        // Stacks children from the top of the render frame across its full width and returns the
        // size of the stack.
        var extent = VerticalStackLayout.layout(children, start, renderSpace.Width);

        // The scroll height is the stack's top offset plus its height plus vertical padding. For
        // example, a top of 10, a stack of 400 and a bottom padding of one 44-point row give 454.
        contentSize = Vector.ofValues(
            frame.Width,
            start.Y + extent.Y + padding.Vertical);
    }

    public virtual void receiveProps(diagrams_update update)
    {
        // The horizontal range always starts at 0 and ends at the beam length, so diagrams span
        // the whole beam.
        diagramsView.controller.setRange(0, update.beamLength);
        diagramsView.controller.rulerController.initModel(controller.rulerModel);
        // The helper turns the raw results into plot props, applying flipMoment, before the group
        // gets them with units and notation.
        helper.group.receiveProps(update.userUnits, update.notation, helper.getProps(update.results, update.flipMoment));
    }

    public void receiveProps(horizontal_pointer_results? update)
    {
        helper.receiveProps(update);
        diagramsView.invalidate();
    }

    public void receiveProps(PlotsBottomRulerViewModel update)
    {
        diagramsView.controller.view.plotsView.rangeLeft = update.interpolatedLeft;
        diagramsView.controller.view.plotsView.rangeRight = update.interpolatedRight;
        diagramsView.controller.view.plotsBottomRulerView.model = update;
    }

    /// <summary>
    /// Does nothing on pages without vertical diagrams. The tuple items are, in order, stress
    /// plots, max stress plots, limit plot vectors and stress ratios. Any of them may be null.
    /// </summary>
    public void receiveProps((internal_stress_vertical_plots?, max_internal_stress_vertical_plots?, limit_plot_vectors?, stress_ratios?) update)
    {
        if (maybeVerticalDiagramsView == null)
        {
            return;
        }
        
        // The ruler model is re-read on every update so the vertical ruler follows the
        // controller's current model.
        maybeVerticalDiagramsView.controller.rulerController.initModel(controller.verticalRulerModel);
        maybeVerticalDiagramsView.crossSectionDiagramsResultsController.applyDiagramResults(
            maybeVerticalDiagramsView.controller.view,
            maybeVerticalDiagramsView.controller, update.Item1,
            update.Item2,
            update.Item3,
            update.Item4,
            controller.userUnits,
            controller.notation);
        
        maybeVerticalDiagramsView.invalidate();
    }

    public void receiveProps(vertical_pointer_results? update)
    {
        if (maybeVerticalDiagramsView == null)
        {
            return;
        }
        
        maybeVerticalDiagramsView.controller.rulerController.initModel(controller.verticalRulerModel);
        maybeVerticalDiagramsView.crossSectionDiagramsResultsController.applyRulerResults(
            maybeVerticalDiagramsView.controller.view, update, controller.userUnits,
            controller.notation);
        
        maybeVerticalDiagramsView.invalidate();
    }

    public void invalidateDiagrams()
    {
        // Invalidates this page and all its subviews, so every stacked view is redrawn and not
        // only the diagrams.
        invalidateThisAndChildren();
    }

    /// <summary>
    /// Lets the diagrams view clear any active touch interaction unless it belongs to excludedView.
    /// Subclasses can extend this to cover their own views.
    /// </summary>
    public virtual void triggerClearInteractionConditionally(FocusableView excludedView)
    {
        diagramsView.triggerClearInteractionConditionally(excludedView);
    }

    protected IPortableView[] children = Array.Empty<IPortableView>();
}
