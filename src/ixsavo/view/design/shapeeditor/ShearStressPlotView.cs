/*
 * A vertical plot view whose helper draws shear stress across the cross-section.
 */
using beamer.model.calculation;
using jalrofen.config;
using ixsavo.limitchecks;
using ixsavo.model.plots;
using ixsavo.view.min.diagrams;

namespace ixsavo.view.design.shapeeditor;

class ShearStressPlotView : VerticalPlotView
{
    public ShearStressPlotView()
    {
        helper = new VerticalShearStressPlotHelper();
    }
}
