using System.Collections.Generic;
using beamer.crosssection;
using beamer.db;
using beamer.material;
using beamer.model.db;
using beamer.model.calculation;
using beamer.model.crosssection;
using beamer.model.material;
using beamer.model.render;
using beamer.model.shape;
using ixsavo.api;
using ixtaro.drawing.structuredtext;
using jalrofen.app;
using jalrofen.drawing;
using jalrofen.vectors;
using ixsavo.model.design;
using ixsavo.wood;

namespace ixsavo.view.client;

/// <summary>
/// Thin entry points that forward to the cross-section, search and material services without logic
/// of their own.
/// </summary>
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
        // Null when no shape comes back for the id.
        return SectionSearchService.instance.findByBase64Uuid(in designationId);
    }

    /// <summary>
    /// maybeUserQuery may be null and is passed through as is.
    /// </summary>
    public static List<ShapeInfo> rawList(string category, string? maybeUserQuery, string[] enabledDbs)
    {
        return SectionSearchService.instance.rawList(category, maybeUserQuery, enabledDbs);
    }

    /// <summary>
    /// The whole tuple may be null, and so may the category inside it.
    /// </summary>
    public static (shape_property_key key, StructuredText symbol, string label, category? category)? getRenderInfo(string col, string renderHint, string db, user_context userContext)
    {
        return PropertyToColumnMappingService.instance.getRenderInfo(col, renderHint, db, userContext);
    }

    /// <summary>
    /// Width and depth each come back as a min/max range.
    /// </summary>
    public static ((double min, double max) width, (double min, double max) depth) getReferenceShapeView(string industryShapeType)
    {
        return SectionSearchService.instance.dataServices.ReferenceShapeService.getReferenceShapeView(industryShapeType);
    }

    public static material_db_record[] listMaterials()
    {
        return MaterialInfoDatabase.list();
    }

    public static computed_shape_property_results computePropertiesPrecise(in CrossSectionModel model, in int degreesClockwise)
    {
        return CrossSectionUtils.computePropertiesPrecise(model, degreesClockwise);
    }

    public static bool computeSelfIntersects(in CrossSectionModel model, in int degreesClockwise)
    {
        return CrossSectionUtils.computeSelfIntersects(model, degreesClockwise);
    }

    /// <summary> The section's outline turned about its centre, ready to draw, with the chords of its cuts (glulam laminations) where asked. </summary>
    public static (rasterized_path[] pathsPreparedForDrawing, (point a, point b)[] cuts) rasterizeForDrawing(in CrossSectionModel model, in int degreesClockwise, RasterQuality quality, int? cuts = null)
    {
        // The callee takes cuts before quality, so the order here differs from this method's
        // parameters. Null cuts is passed on as null.
        return RasterizeUtils.rasterizeForDrawing(model, degreesClockwise, cuts, quality);
    }

    /// <summary> The centre of mass of the drawn outline (hole subtracted), where the centroid axes cross. </summary>
    public static Vector getCentroid(rasterized_path[] path)
    {
        return ShapePropertiesCalculator.combine(ShapePropertiesCalculator.computeAreaProperties(rasterized_path.unwrap(path))).centerOfMassInAbsoluteCoordinates;
    }

    /// <summary> How many glulam laminations to draw across the section (none unless the material is glulam). </summary>
    public static int? getGlulamCuts(CrossSectionModel? highLevelModel, material_model material)
    {
        return Glulam.getGlulamCuts(highLevelModel, material);
    }

    /// <summary> The section's outline unturned, at drawing quality, for small pictures of it. </summary>
    public static (rasterized_path[] pathsPreparedForDrawing, (point a, point b)[] cuts) rasterizeForDrawing(in CrossSectionModel model)
    {
        // Unturned, low drawing quality and no lamination cuts.
        return rasterizeForDrawing(model, 0, RasterQuality.drawing_low);
    }
}
