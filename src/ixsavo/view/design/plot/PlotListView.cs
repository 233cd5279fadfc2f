/*
 * Lays out and draws a vertical stack of plot diagrams in rows, passing only the visible entries
 * and the stored geometry to PlotRender.drawPipeline. layout has to run before draw, because it
 * copies the frame's left and width, the top and the ruler padding into the fields that draw
 * reads, and pushes the spacing into each plot view. The row count comes from the highest visible
 * row index, so empty rows below it still take up height.
 */
using System;
using System.Collections.Generic;
using ixsavo.view.design.diagrams;
using jalrofen.drawing;
using jalrofen.util.collections;
using ixsavo.view.app;
using static jalrofen.app.Presentation;
using ixsavo.view.min.plot;
using ixsavo.view.design.controller;

namespace ixsavo.view.design.plot
{
    class PlotListView
    {
        public rectangle frame;

        public double DiagramSpacing { get; set; } = ShafterPresentation.diagramSpacing;

        /// <summary>
        /// Half the spacing, handed to the renderer as the spacing above the top diagram.
        /// </summary>
        double TopDiagramSpacing => 0.5 * DiagramSpacing;

        public double DiagramHeight { get; set; } = ShafterPresentation.diagramHeight;

        /// <summary>
        /// Each entry pairs a plot view with its row; invisible entries stay in the array but are
        /// neither counted nor drawn.
        /// </summary>
        public (PlotView plotView, int row, bool visible) [] plotViewsLayout = Array.Empty<(PlotView plotView, int row, bool visible)>();
        double Left;
        public double Width = 500;
        public double Top = 100;
        /// <summary>
        /// Visible rows 0 and 2 give 3; with nothing visible max is null, so the count is 0.
        /// </summary>
        public int rowsToLayout => 
            (plotViewsLayout.filter(a => a.visible)
                    .map(a => a.row).max() ?? -1) + 1;

        /// <summary>
        /// Each row takes one diagram height plus one spacing, e.g. 3 rows of 100 with spacing 20
        /// need 360.
        /// </summary>
        public double requiredHeight => rowsToLayout * (DiagramHeight + DiagramSpacing);

        public void layout(double top, rectangle plotsViewRenderFrame, double rulerPaddingTop)
        {
            frame = plotsViewRenderFrame;
            this.rulerPaddingTop = rulerPaddingTop;
            this.Top = top;
            this.Left = plotsViewRenderFrame.Left;
            this.Width = plotsViewRenderFrame.Width;
            foreach( var plotView in plotViewsLayout )
            {
                plotView.plotView.diagramSpacing = DiagramSpacing;
            }
        }

        public void fitToHeight(double height)
        {
            // Reverses requiredHeight: 360 across 3 rows with spacing 20 gives a diagram height of
            // 100.
            this.DiagramHeight = height / rowsToLayout - DiagramSpacing;
        }

        double rulerPaddingTop;

        public void draw(IG graphicsFactory, IGraphics g)
        {
            // An empty set is passed for active loads on every draw.
            var activeLoadsInBeamDomain = new HashSet<string>();
            // Texture anti-aliasing is turned off in horizontal-phone mode with the numpad on the
            // right edge.
            PlotRender.drawPipeline(
                    graphicsFactory, g, plotViewsLayout.filter(a => a.visible).toArray(),
                    activeLoadsInBeamDomain,
                    new PlotRender.layout_options
                    {
                        Left = Left, Top = Top, Width = Width, 
                        DiagramHeight = DiagramHeight, TopDiagramSpacing = TopDiagramSpacing,
                        DiagramSpacing =  DiagramSpacing,
                        rulerPaddingTop = rulerPaddingTop
                    }, 
                    shouldAntiAliasTextures: !BeamDesignViewController.isHorizontalPhoneWithRightEdgeNumpad);
        }
        public void drawSelectedRange(IGraphics g, DiagramsView view)
        {
            // The range bounds are in diagram units and are mapped to screen x by the view; the
            // shading spans the full required height starting at Top.
            var left = view.toScreenCoordinates(rangeLeft);
            var right = view.toScreenCoordinates(rangeRight);

            g.FillRectangle(ShafterPresentation.Current.selectedRangeBackground.asBrush(), left, Top, (right - left), this.requiredHeight);

        }

        public double rangeLeft { get; set; }
        public double rangeRight { get; set; }

        public Pen rulerPen { get; set; }
    }
}
