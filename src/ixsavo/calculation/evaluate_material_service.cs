/*
 * Rebuilds a material from its database record so that its strength values match the current cross
 * section and beam length. maybeReevaluateMaterialProps looks the record up by the material's
 * reference id and delegates to recreateMaterialFromDb. That method builds the section model,
 * determines the strength values and turns them into a material model in the user's units.
 */
using beamer.material;
using beamer.model.crosssection;
using beamer.model.material;
using beamer.model.shape;
using jalrofen.config;
using ixsavo.api;
using ixsavo.material;
using ixsavo.model.material;
using ixsavo.model.design;
using ixsavo.dao;

namespace ixsavo.calculation
{
    static class EvaluateMaterialService
    {

        public static material_model? maybeReevaluateMaterialProps(material_model initial, PersistedCrossSectionModel? maybeCrossSection, geometry_model designCrossSection, double? beamLength, LightweightUserUnitsFacade userUnits, bool autoSelected)
        {
            var materialId = initial.reference?.id;

            // A material with no reference id, or with an id that is not found, yields null rather
            // than the initial material.
            var dbMaterial = materialId == null ? null : MaterialService.maybeGetById(materialId);

            return dbMaterial == null ? null : recreateMaterialFromDb(dbMaterial, maybeCrossSection, designCrossSection, autoSelected, beamLength, userUnits).Item1;
        }

        public static (material_model, material_strength_lookup) recreateMaterialFromDb(material_db_record dbMaterial, PersistedCrossSectionModel? maybeCrossSection, geometry_model designCrossSection, bool autoSelected, double? beamLength, LightweightUserUnitsFacade userUnits)
        {
            var crossSection = CrossSectionService.createModel(maybeCrossSection, designCrossSection);
            var sizeAndShape = crossSection?.Item1;

            // Strength values depend on the section shape and beam length; the rebuilt material
            // and these values are both returned.
            var refreshedValues = MaterialStrength.determineValues(sizeAndShape, dbMaterial, crossSection?.Item3, beamLength);

            return (MaterialTransform.create(dbMaterial, refreshedValues, userUnits, autoSelected), refreshedValues);
        }
    }
}
