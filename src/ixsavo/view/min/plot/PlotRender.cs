using System.Collections.Generic;
using jalrofen.drawing;
using jalrofen.vectors;
using ixsavo.view.design.diagrams;

namespace ixsavo.view.min.plot
{
    /// <summary>
    /// Draws plots in rows: each at the row its layout gives, fills first, then textures and axes, then labels
    /// on top of them all.
    /// </summary>
    static class PlotRender
    {
        /// <summary>
        /// Distances in the drawing's units. Row pos starts at Top + TopDiagramSpacing + pos *
        /// (DiagramHeight + DiagramSpacing).
        /// </summary>
        public struct layout_options
        {
            public double Left;
            public double Top;
            public double Width;
            public double DiagramHeight;
            public double TopDiagramSpacing;
            public double DiagramSpacing;
            public double rulerPaddingTop;
        }

        /// <param name="labeledZeros">the zero labels drawn so far, so that each is drawn once</param>
        /// <param name="shouldAntiAliasTextures">the host here draws every stroke antialiased</param>
        public static void drawPipeline(IG graphicsFactory, IGraphics g, (PlotView, int pos, bool)[] plots, HashSet<string> labeledZeros, layout_options layout, bool shouldAntiAliasTextures)
        {
            var states = new List<(PlotView view, PlotViewRenderState state)>();
            foreach (var (view, pos, visible) in plots)
            {
                // A hidden plot is skipped but the others keep their own pos, so their rows don't
                // move.
                if (!visible) continue;
                // With Top 0, TopDiagramSpacing 10, DiagramHeight 40 and DiagramSpacing 5, pos 2
                // starts at 10 + 2 * 45 = 100.
                var top = layout.Top + layout.TopDiagramSpacing + pos * (layout.DiagramHeight + layout.DiagramSpacing);
                states.Add((view, view.layout(new Vector(layout.Left, top), new Vector(layout.Width, layout.DiagramHeight))));
            }
            // Each pass covers every plot before the next pass starts, so no fill covers an
            // earlier plot's texture or labels.
            foreach (var (view, state) in states) view.drawFill(state, g);
            foreach (var (view, state) in states) view.drawTexture(state, g);
            // labeledZeros is shared by all plots, so a zero that one plot labels is skipped by
            // the rest.
            foreach (var (view, state) in states) view.drawLabels(state, graphicsFactory, g, labeledZeros, false, layout.rulerPaddingTop);
        }
    }
}
