/*
 * Builds the load list from a beam model's point loads and distributed loads. Each row holds an
 * empty string, the load id and the load, sorted by display reference position in default units;
 * null entries take the key -1.
 */
namespace ixsavo.view.design.loadlist;

using System.Linq;
using jalrofen.util.collections;
using ixsavo.model.design;
using ixsavo.model.design.loads;

class LoadListView : BaseListView
{
    protected override BaseCellView createCell() => new LoadCellView();

    protected override (string, string, IThingOnABeam)[] createList(BeamAnalysisModel model)
    {
        var pointLoads = model.pointLoads.map(a => ("", a.id, (IThingOnABeam)a));
        var distributedLoads = model.distributedLoads.map(a => ("", a.id, (IThingOnABeam)a));

        return pointLoads
            .concat(distributedLoads)
            .toArray()
            .OrderBy(a => a.Item3?.displayReferencePosition.ValueInDefaultUnits ?? -1f)
            .toArray();
    }
}
