/*
 * Owns eight plot views for one diagram: two curves, positive and negative limit lines, and four
 * excess fills for each curve against each limit. style gives them pens, fills and label colors
 * from the current presentation, and getPlotLayout places all eight at one position so they
 * overlay. receiveProps builds each view's plot model from diagram props and hands all of them the
 * same y range, so curves, limits and fills share one scale. The set of views is fixed; only their
 * models change between updates.
 */
using jalrofen.app;
using jalrofen.config;
using jalrofen.drawing;
using jalrofen.util.collections;
using jalrofen.vectors;
using ixtaro.numerics;
using ixsavo.limitchecks;
using ixsavo.model.calculation;
using ixsavo.model.plots;
using ixsavo.view.app;
using ixsavo.view.design.diagrams;
using System;
using static ixsavo.view.min.plot.PlotRender;
using static System.Math;

namespace ixsavo.view.min.plot
{
    class PlotViewGroupHelper
    {
        /// <summary>
        /// Main curve, built from props.y.
        /// </summary>
        public readonly PlotView plot = new();
        /// <summary>
        /// Second curve, built from props.y2 and drawn over the first at the same scale.
        /// </summary>
        public readonly PlotView plot2 = new();
        // these get created immediately since their number doesn't change
        private readonly PlotView limitPos = new PlotView { caption = "" };
        private readonly PlotView limitNeg = new PlotView { caption = "" };
        /// <summary>
        /// Excess views: excessPos and excessNeg cover y against the positive and negative limit,
        /// and the "2" pair cover y2 the same way. Their labels are off.
        /// </summary>
        private readonly PlotView excessPos = new PlotView { caption = "", enableLabels = false };
        private readonly PlotView excessNeg = new PlotView { caption = "", enableLabels = false };
        private readonly PlotView excessPos2 = new PlotView { caption = "", enableLabels = false };
        private readonly PlotView excessNeg2 = new PlotView { caption = "", enableLabels = false };

        /// <summary>
        /// Reads the current presentation each time it runs, so running it again picks up a changed
        /// theme.
        /// </summary>
        public void style()
        {
            plot.axisPen = ShafterPresentation.Current.axisPen;
            plot.linePen = Presentation.Current.thinPen.WithColor(ShafterPresentation.Current.plotLineColor);
            plot.fillColor = ShafterPresentation.Current.plotFillColor;
            plot.tickLineColor = ShafterPresentation.Current.tickColor;
            plot.labelSettings = PlotView.defaultLabelSettings;

            plot2.axisPen = ShafterPresentation.Current.axisPen;
            plot2.linePen = Presentation.Current.thinPen.WithColor(ShafterPresentation.Current.plotLineColor);
            plot2.fillColor = ShafterPresentation.Current.plotFillColor;
            plot2.tickLineColor = ShafterPresentation.Current.tickColor;
            plot2.labelSettings = PlotView.defaultLabelSettings;

            var foreground = PlotView.defaultLabelSettings.Foreground;

            // Limit labels use the default label foreground blended by 0.2 with the yield pen
            // color, with alpha scaled by 0.8.
            var innerRuleColor = foreground.blend(0.2, ShafterPresentation.yieldPen.Color).modulateAlpha(0.8);
            // A transparent fill makes each limit show only as a yield-colored line.
            limitPos.fillColor = colors.Transparent;
            limitPos.linePen = ShafterPresentation.yieldPen;
            limitPos.tickLineColor = ShafterPresentation.yieldPen.Color;
            limitPos.labelSettings = new() { Font = Presentation.Current.SmallFont, Foreground = innerRuleColor };
            limitNeg.fillColor = colors.Transparent;
            limitNeg.linePen = ShafterPresentation.yieldPen;
            limitNeg.tickLineColor = ShafterPresentation.yieldPen.Color;
            limitNeg.labelSettings = new() { Font = Presentation.Current.SmallFont, Foreground = innerRuleColor };

            var excessColor = LandaraPalette.LandaraRedComplement;
            excessPos.fillColor = excessColor;
            // A zero-width transparent pen leaves the excess visible only as a filled area.
            excessPos.linePen = new Pen(colors.Transparent, 0);
            excessPos.tickLineColor = ShafterPresentation.Current.tickColor;
            excessPos.labelSettings = PlotView.defaultLabelSettings;
            excessNeg.fillColor = excessColor;
            excessNeg.linePen = new Pen(colors.Transparent, 0);
            excessNeg.tickLineColor = ShafterPresentation.Current.tickColor;
            excessNeg.labelSettings = PlotView.defaultLabelSettings;
            excessPos2.fillColor = excessColor;
            excessPos2.linePen = new Pen(colors.Transparent, 0);
            excessPos2.tickLineColor = ShafterPresentation.Current.tickColor;
            excessPos2.labelSettings = PlotView.defaultLabelSettings;
            excessNeg2.fillColor = excessColor;
            excessNeg2.linePen = new Pen(colors.Transparent, 0);
            excessNeg2.tickLineColor = ShafterPresentation.Current.tickColor;
            excessNeg2.labelSettings = PlotView.defaultLabelSettings;
        }

        /// <summary>
        /// All eight entries share pos and carry true, the flag VerticalPlotHelper uses to count
        /// rows, so the whole group takes a single row.
        /// </summary>
        public (PlotView, int pos, bool)[] getPlotLayout(int pos = 0)
        {
            return new[]
            {
                (plot, pos, true), (plot2, pos, true),
                (excessPos, pos, true), (excessNeg, pos, true), (excessPos2, pos, true), (excessNeg2, pos, true),
                (limitPos, pos, true), (limitNeg, pos, true)
            };
        }

        public void receiveProps(LightweightUserUnitsFacade userUnits, number_display_formatting notation, diagram_props props)
        {
            // Limit lines and excess fills need product tier y3 or higher and props.display.
            bool limitsUnlocked = (int)jalrofen.app.IxtaroProduct.current.tier >= (int)jalrofen.app.IxtaroProduct.tiers.y3 && props.display;
            // If both limit checks are null or 0, limit lines show regardless. Otherwise each line
            // needs its own check above 0.5; e.g. limitCheck 0.7 and limitCheckNeg 0.3 show only
            // the positive line.
            var shortCircuitLimitCheck = (props.limitCheck is null or 0) && (props.limitCheckNeg is null or 0);
            // Curves need display on and their y data; a null model is built otherwise.
            plot_model? plot = props.display && props.y != null ? new plot_model{x = props.x, y = props.y, unitSemantic = props.semantic} : null;
            plot_model? plot2 = props.display && props.y2 != null ? new plot_model{x = props.x, y = props.y2, unitSemantic = props.semantic} : null;
            plot_model? p1 = limitsUnlocked && props.limit != null && (shortCircuitLimitCheck || props.limitCheck > 0.5) && !props.disableLimitLines
                ? new plot_model { x = props.x, y = props.limit, unitSemantic = props.semantic, isPath=true }
                : null;
            plot_model? p2 = limitsUnlocked && props.limitNeg != null && (shortCircuitLimitCheck || props.limitCheckNeg > 0.5) && !props.disableLimitLines
                ? new plot_model { x = props.x, y = props.limitNeg, unitSemantic = props.semantic, isPath=true }
                : null;
            // Excess fills ignore limitCheck and disableLimitLines. They need only the tier,
            // display, a curve and a limit; the last argument is true for the positive limit and
            // false for the negative.
            plot_model? excessPlot = limitsUnlocked && props.y != null && props.limit != null
                ? ExcessDiagramHelper.generateExcessDiagram(props.x, props.y, props.limit, props.semantic, true)
                : null;
            plot_model? excessPlot2 = limitsUnlocked && props.y != null && props.limitNeg != null
                ? ExcessDiagramHelper.generateExcessDiagram(props.x, props.y, props.limitNeg, props.semantic, false)
                : null;
            plot_model? excessPlotMin = limitsUnlocked && props.y2 != null && props.limit != null
                ? ExcessDiagramHelper.generateExcessDiagram(props.x, props.y2, props.limit, props.semantic, true)
                : null;
            plot_model? excessPlot2Min = limitsUnlocked && props.y2 != null && props.limitNeg != null
                ? ExcessDiagramHelper.generateExcessDiagram(props.x, props.y2, props.limitNeg, props.semantic, false)
                : null;

            // The shared y range is props.rangeY if given, else the joint min and max of both
            // curves and both limit lines. Excess fills do not enter it.
            var yminmax = props.rangeY ?? DiagramUtils.jointMinMax(new[] { plot, plot2, p1, p2 }.notNull().flatMap());

            // Every view gets setModel on each call, null models included, with the same range,
            // inversion and arrow settings.
            this.plot.setModel(plot, userUnits, notation, yminmax, props.inverted, props.absArrow);
            this.plot2.setModel(plot2, userUnits, notation, yminmax, props.inverted, props.absArrow);

            limitPos.setModel(p1, userUnits, notation, yminmax, props.inverted, props.absArrow);
            limitNeg.setModel(p2, userUnits, notation, yminmax, props.inverted, props.absArrow);
            excessPos.setModel(excessPlot, userUnits, notation, yminmax, props.inverted, props.absArrow);
            excessNeg.setModel(excessPlot2, userUnits, notation, yminmax, props.inverted, props.absArrow);
            excessPos2.setModel(excessPlotMin, userUnits, notation, yminmax, props.inverted, props.absArrow);
            excessNeg2.setModel(excessPlot2Min, userUnits, notation, yminmax, props.inverted, props.absArrow);
        }
    }
}
