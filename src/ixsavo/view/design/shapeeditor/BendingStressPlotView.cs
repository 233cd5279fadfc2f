/*
 * Vertical plot view whose helper plots bending stress across the section.
 */
#nullable disable
using ixsavo.view.min.diagrams;
using ixsavo.view.min.plot;

namespace ixsavo.view.design.shapeeditor;

class BendingStressPlotView : VerticalPlotView {
    public BendingStressPlotView() {
	helper = new VerticalBendingStressPlotHelper();
    }
}
