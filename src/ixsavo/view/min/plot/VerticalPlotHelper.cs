/*
 * Base for helpers that draw plots turned to run vertically. Subclasses fill plots in
 * handleModelUpdate from vertical stress plots, limit vectors and stress ratios. _paint sizes a
 * layout from the frame, rotates the canvas a quarter turn and passes plots to the shared drawing
 * pipeline. group holds the plot views, and style forwards to it.
 */
using beamer.model.material;
using beamer.model.shape;
using jalrofen.apps.nls;
using jalrofen.app;
using jalrofen.config;
using jalrofen.drawing;
using jalrofen.util;
using jalrofen.util.collections;
using jalrofen.utils;
using ixtaro.numerics;
using ixtaro.strings;
using ixsavo.limitchecks;
using ixsavo.model.limits;
using ixsavo.model.calculation;
using ixsavo.model.plots;
using ixsavo.model.solver;
using ixsavo.view.app;
using ixsavo.view.design.diagrams;
using ixsavo.view.min.config;
using System.Collections.Generic;
using System.Linq;
using static ixsavo.view.min.plot.PlotRender;
using static System.Math;

namespace ixsavo.view.min.plot
{
    abstract class VerticalPlotHelper
    {
        /// <summary>
        /// Starts empty, which makes totalPos 0 until a subclass assigns entries.
        /// </summary>
        public (PlotView, int pos, bool)[] plots = new(PlotView, int, bool)[0];
        public abstract void handleModelUpdate(max_internal_stress_vertical_plots? v, limit_plot_vectors? limitPlots, stress_ratios? stressChecks, LightweightUserUnitsFacade userUnits, number_display_formatting notation);

        protected PlotViewGroupHelper group = new();


        public void style()
        {
            group.style();
        }
        internal void _paint(IGraphics g, rectangle _frame)
        {
            // After rotation the frame width holds the stacked diagrams, so one diagram's height
            // is the row height, capped by the width left after two label bands.
            var diagramHeight = Min(Presentation.Current.RowHeight, _frame.Width - 2 * ShafterPresentation.diagramLabelHeight);
            var frame2 = _frame.Inset(ShafterPresentation.diagramLabelHeight, Presentation.Current.TinyMargin);
            var sideMargin = 0.5 * Presentation.Current.RowHeight;

            // Width comes from the frame height because the plot runs along it once rotated.
            var libLayout = new layout_options {
                Left = sideMargin,
                Width = frame2.Height - 2 * sideMargin,
                DiagramHeight = diagramHeight,
            };
            // Rows counted as highest flagged pos plus one; positions 0 and 1 give 2, no flagged
            // entry gives 0.
            var totalPos = plots.filter(a => a.Item3).map(a => a.pos + 1).DefaultIfEmpty(0).Max();

            // Total extent is top spacing, plus one height per row, plus one gap between each
            // pair; 2 rows give spacing, two heights and one gap.
            var length = libLayout.TopDiagramSpacing + libLayout.DiagramHeight*totalPos + (totalPos - 1)*libLayout.DiagramSpacing;

            // Moves the origin by half that extent from frame2's center before rotating, so the
            // stacked rows end up centered in the frame.
            g.TranslateTransform(frame2.Center.X + length / 2, 0);
            g.RotateTransform(PI / 2);

            drawPipeline(IGInstance.current, g, plots, new HashSet<string>(), libLayout, true);
        }
    }
}
