/*
 * Lets the screens look up a library material by id, apply a library shape and its rotation to a
 * design's setup, and ask whether a material is a default. Each call goes straight to a service.
 */
using beamer.material;
using beamer.model.material;
using beamer.model.shape;
using jalrofen.config;
using ixtaro.numerics;
using ixsavo.calculation;
using ixsavo.model.design;

namespace ixsavo.view.client;

internal static class MaterialClient
{
    public static material_db_record? maybeGetById(string id)
    {
        return MaterialService.maybeGetById(id);
    }

    public static void applyShapeInfo(IBeamSetupModel design, ShapeInfo shapeInfo, int degreesClockwise, LightweightUserUnitsFacade userUnits, value_with_units? beamLength)
    {
        ApplyCrossSectionService.applyShapeInfo(design, shapeInfo, degreesClockwise, userUnits, beamLength);
    }

    public static bool? isADefault(material_db_record material)
    {
        return ShapeToDefaultMaterial.isADefault(material);
    }
}
