/*
 * Installs a bottom bending stress helper in the inherited helper field, then runs the shared
 * DiagramView creation.
 */
using ixsavo.view.design.plot;
using ixsavo.view.min.diagrams;

namespace ixsavo.view.design.diagrams;

internal class BottomBendingStressDiagramView : DiagramView
{
    public override void create()
    {
        this.helper = new BottomBendingStressDiagramHelper();
        base.create();
    }
}
