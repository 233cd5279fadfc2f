/*
 * Recomputes material strength values when a material is committed and stores the resulting
 * material model on the beam analysis file, using the current cross-section and beam length where
 * available.
 */
using beamer.model.crosssection;
using beamer.model.material;
using beamer.model.shape;
using jalrofen.config;
using ixtaro.numerics;
using ixsavo.api;
using ixsavo.dao;
using ixsavo.material;
using ixsavo.model.design;
using ixsavo.model.material;

namespace ixsavo.calculation;

/// Update the beam model when the material selection menu is committed.
internal static class ApplyMaterialService
{
    public static void applyMaterial(material_db_record material, PersistedCrossSectionModel maybeSection, BeamAnalysisFile design, value_with_units? beamLength, LightweightUserUnitsFacade units)
    {
        (CrossSectionModel, ShapeInfo, int)? tuple = CrossSectionService.createModel(maybeSection, design.crossSection);
        // When no cross-section model can be built, both the model and the rotation are passed on
        // as null.
        CrossSectionModel model = tuple.HasValue ? tuple.GetValueOrDefault().Item1 : (CrossSectionModel) null;
        int? rotation = tuple.HasValue ? tuple.GetValueOrDefault().Item3 : (int?) null;
        double? length = beamLength?.ValueInDefaultUnits;
        material_strength_lookup strengthLookup = MaterialStrength.determineValues(model, material, rotation, length);
        // Passes false, the same flag value the cross-section path uses when it keeps an existing
        // material.
        design.material = MaterialTransform.create(material, strengthLookup, units, false);
    }
}
