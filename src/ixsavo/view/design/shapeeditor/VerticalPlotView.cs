/*
 * The base view for plots drawn over the height of a cross-section. All styling, painting and data
 * handling are passed to a helper that a subclass must set in its constructor. Its only caller
 * here gives model updates to handleModelUpdate, and paint then draws with the helper in the
 * view's local frame.
 */
using beamer.model.crosssection;
using jalrofen.app;
using jalrofen.config;
using jalrofen.drawing;
using jalrofen.view;
using ixsavo.limitchecks;
using ixsavo.model.limits;
using ixsavo.model.plots;
using ixsavo.view.min.diagrams;
using ixsavo.view.min.plot;

namespace ixsavo.view.design.shapeeditor;

class VerticalPlotView : APortableView
{
    protected VerticalPlotHelper helper;

    /// <summary>
    /// The constructor is protected, so only subclasses, which provide the helper, can create the
    /// view. Touches on its background pass through to the views below.
    /// </summary>
    protected VerticalPlotView()
    {
        clickThroughBackground = true;
    }

    public override void style()
    {
        base.style();
        helper.style();
    }

    public override void paint(IGraphics g)
    {
        base.paint(g);

        // The helper gets the view's own size, so it paints from the view's origin rather than
        // from the frame's position in the parent.
        var renderFrame = frame.OfSameSize();
        helper._paint(g, renderFrame);
    }

    public void handleModelUpdate(max_internal_stress_vertical_plots? v, limit_plot_vectors? limitPlots,
        stress_ratios? stressChecks, LightweightUserUnitsFacade userUnits, number_display_formatting notation)
    {
        // The data is only handed to the helper here. A redraw needs a separate invalidate.
        helper.handleModelUpdate(v, limitPlots, stressChecks, userUnits, notation);
    }
}
