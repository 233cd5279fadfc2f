/*
 * Sets the inherited helper to a moment helper, then runs the base DiagramView creation.
 */
using ixsavo.view.design.plot;
using ixsavo.view.min.diagrams;

namespace ixsavo.view.design.diagrams;

internal class MomentDiagramView : DiagramView
{
    public override void create()
    {
        this.helper = new MomentDiagramHelper();
        base.create();
    }
}
