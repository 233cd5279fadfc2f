using System.Linq;
using beamer.model.shape;

using static jalrofen.util.collections.SystemCollectionsExtensions;

namespace beamer.db;

internal partial class SectionSearchService {
    /// <summary> Whether the section belongs to one of the enabled databases. </summary>
    private static bool cch(ShapeInfo shape, string[] enabledDbs) => shape.standards.any(enabledDbs.Contains);
}
