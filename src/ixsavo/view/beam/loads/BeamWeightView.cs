/*
 * A distributed-force view whose only change is that getScreenEndpoints returns the fixed tuple
 * (-0.5, -0.5, 1).
 */
using beamer.common.render;
using jalrofen.drawing;
using jalrofen.vectors;
using static ixsavo.view.beam.loads.LoadDrawingHelper;
using ixtaro.drawing.structuredtext;
using ixsavo.view.app;

namespace ixsavo.view.beam.loads
{
    class BeamWeightView : DistributedForceView
    {
        protected override (double, double, double) getScreenEndpoints()
        {
            return (-0.5, -0.5, 1);
        }
    }
}
