/*
 * Builds the geometry and material records for a newly chosen cross-section and writes both into
 * the beam setup model. applyShapeInfo reads the design's current material reference, passes it to
 * createGeometryAndMaterial, and only then assigns both results, so the old material is read
 * before it is replaced. createGeometryAndMaterial builds the geometry through createGeometry. It
 * then picks a material: the current one if the user picked it manually and it shares a category
 * with the shape's default, otherwise the default. Finally it derives strength values for that
 * material from the shape model, rotation and beam length.
 */
using jalrofen.config;
using beamer.material;
using beamer.model.crosssection;
using beamer.model.material;
using beamer.model.shape;
using beamer.view.dao;
using jalrofen.system;
using ixtaro.numerics;
using ixsavo.dao;
using ixsavo.material;
using ixsavo.model.design;
using ixsavo.model.material;

namespace ixsavo.calculation;

/// Update the beam model when the cross-section setup menu is committed.
internal static class ApplyCrossSectionService
{
    public static void applyShapeInfo(IBeamSetupModel design, ShapeInfo shapeInfo, int degreesClockwise, LightweightUserUnitsFacade userUnits, value_with_units? beamLength)
    {
        (geometry_model, material_model) creationPair = ApplyCrossSectionService.createGeometryAndMaterial(design.material.reference, shapeInfo, degreesClockwise, userUnits, beamLength);
        geometry_model crossSection = creationPair.Item1;
        material_model material = creationPair.Item2;
        design.crossSection = crossSection;
        design.material = material;
    }

    public static (geometry_model crossSection, material_model material) createGeometryAndMaterial(material_reference? materialRef, ShapeInfo shapeInfo, int degreesClockwise, LightweightUserUnitsFacade userUnits, value_with_units? beamLength)
    {
        geometry_model crossSection = ApplyCrossSectionService.createGeometry(shapeInfo, degreesClockwise, userUnits);
        shape_descriptor descriptor = shapeInfo.getDescriptor();
        material_db_record defaultMaterial = ShapeToDefaultMaterial.getDefaultMaterial(descriptor);
        CrossSectionModel model = shapeInfo.createModel();
        string? materialId = materialRef?.id;
        material_db_record? selectedMaterial = materialId == null ? null : MaterialService.maybeGetById(materialId);
        // A missing reference, or one with autoSelected true, counts as not manual, so the default
        // material wins in both cases.
        bool manuallySelected = materialRef.HasValue && materialRef.GetValueOrDefault().autoSelected == false;
        // If selectedMaterial is null because there was no id or the lookup found nothing, the
        // category comparison is false and the default is used even for a manual pick.
        bool keepSelected = manuallySelected && selectedMaterial?.category == defaultMaterial.category;
        material_db_record? materialAdvise = keepSelected ? selectedMaterial : defaultMaterial;
        material_strength_lookup strengthLookup = MaterialStrength.determineValues(model, materialAdvise, degreesClockwise, beamLength?.ValueInDefaultUnits);
        // The flag is the negation of keepSelected, so it is set exactly when the default replaced
        // the existing material.
        material_model material = MaterialTransform.create(materialAdvise, strengthLookup, userUnits, !keepSelected);
        return (crossSection, material);
    }

    public static geometry_model createGeometry(
        ShapeInfo? info,
        int degreesClockwise,
        LightweightUserUnitsFacade userUnits)
    {
        // Asserts that shape info was given, tagged gm-si-set, before createModel and the
        // designation fields are read from it.
        Conditions.assert.notNull(info, "Expected not null", "gm-si-set");
        CrossSectionModel model = info.createModel();
        // The orientation picks the inertia value: horizontal rotations use Iy, all others use Ix.
        bool horizontal = CrossSectionOrientation.isHorizontal(degreesClockwise);
        return new geometry_model()
        {
            reference = new cross_section_reference()
            {
                id = info.designationId,
                designationId = info.designationId,
                designationSI = info.designationSI,
                designationUS = info.designationUS,
                designationEU = info.designationEU,
                rotation = degreesClockwise % 360
            },
            renderHint = model.renderHint,
            momentOfInertia = (horizontal ? info.Iy : info.Ix).losslessConvertToUserUnits("inertia", userUnits),
            area = info.Area.losslessConvertToUserUnits("area", userUnits)
        };
    }
}
