/*
 * Installs a top bending stress helper in the inherited helper field before the base DiagramView
 * creation runs.
 */
using ixsavo.view.design.plot;
using ixsavo.view.min.diagrams;

namespace ixsavo.view.design.diagrams;

internal class TopBendingStressDiagramView : DiagramView
{
    public override void create()
    {
        this.helper = new TopBendingStressDiagramHelper();
        base.create();
    }
}
