/*
 * Sets the inherited helper to a shear stress helper, then runs the base DiagramView creation.
 */
using ixsavo.view.design.plot;
using ixsavo.view.min.diagrams;

namespace ixsavo.view.design.diagrams;

internal class ShearStressDiagramView : DiagramView
{
    public override void create()
    {
        this.helper = new ShearStressDiagramHelper();
        base.create();
    }
}
