/*
 * Installs a compressive force helper in the inherited helper field before the shared DiagramView
 * creation runs.
 */
using ixsavo.view.design.plot;
using ixsavo.view.min.diagrams;

namespace ixsavo.view.design.diagrams;

internal class CompressiveForceDiagramView : DiagramView
{
    public override void create()
    {
        this.helper = new CompressiveForceDiagramHelper();
        base.create();
    }
}
