/*
 * Builds one row per support in the model, ordered by display reference position in default units.
 * A support with no reference position gets -1, so it sorts ahead of any support at a position of
 * zero or more.
 */
using System.Linq;
using jalrofen.util;
using jalrofen.util.collections;
using ixtaro.numerics;
using ixsavo.model.design;
using ixsavo.model.design.loads;
using ixsavo.view.numpad;
using static ixtaro.numerics.ValueWithUnitsExtensions;

namespace ixsavo.view.design.loadlist {
	internal class SupportListView : BaseListView {
		protected override BaseCellView createCell()
			=> new SupportCellView();

		protected override (string, string, IThingOnABeam?)[] createList(BeamAnalysisModel model) {
			var supports = model.supports.map(a => ("", a.id, a as IThingOnABeam)).toArray();
			var list = supports.OrderBy(a => a.Item3?.displayReferencePosition.ValueInDefaultUnits ?? -1).toArray();

			return list;
		}
	}
}
