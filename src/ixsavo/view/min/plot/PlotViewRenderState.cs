/*
 * Mutable holder for one plot view's cached drawing data: its model paired with a view model,
 * scales, label lists, path, arrow grid and axis point vectors. It also keeps the unit and
 * number-format settings those values were computed with and the axis inversion and abs value. It
 * has no logic of its own.
 */
using jalrofen.app;
using jalrofen.config;
using jalrofen.vectors;
using ixtaro.numerics;
using ixsavo.model.limits;
using ixsavo.model.plots;

namespace ixsavo.view.min.plot
{
    class PlotViewRenderState
    {
        public (plot_model, plot_view_model)? plot { get; set; }
        public double viewXScale;
        public double viewYScale;
        public PlotLabelViewModel[] plotLabels;
        public PlotLabelViewModel[] rulerLabels;
        public PlotLabelViewModel[] otherSpecialLabels;
        public Vector vpathX;
        public Vector vpathY;
        public Vector arrowGridX;
        public Vector arrowGridY;
        public Bector arrowGridSign;
        public Vector xaxisPointsX;
        public Vector xaxisPointsY;

        public LightweightUserUnitsFacade userUnits;
        public number_display_formatting notation;
        public bool invertedAxis;
        public double? abs;
    }
}
