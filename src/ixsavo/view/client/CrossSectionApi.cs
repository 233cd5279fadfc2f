using beamer.db;
using beamer.material;
using beamer.model.shape;
using ixsavo.api;

namespace ixsavo.view.client;

internal static class CrossSectionApi
{
    public static void initMaterialDb(bool isPlus)
    {
        MaterialInfoDatabase.init(isPlus);
    }

    public static void loadSync()
    {
        CrossSectionService.loadSync();
    }

    public static ShapeInfo? findByBase64Uuid(in string designationId)
    {
        return SectionSearchService.instance.findByBase64Uuid(in designationId);
    }
}
