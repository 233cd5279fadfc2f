/*
 * Builds a design's material from a library material and the strength lookup for its section,
 * converting each value into the user's units. The library id goes into a reference along with the
 * auto-selected flag, and the category becomes the render hint. Moduli, density and strengths are
 * each converted under their own unit semantic.
 */
using beamer.model.material;
using jalrofen.config;
using ixsavo.model.design;
using ixsavo.model.material;

namespace ixsavo.dao
{
    /// <summary>
    /// Makes a design's material from a library material and its strengths for the design's section,
    /// the values in the user's units.
    /// </summary>
    internal static class MaterialTransform
    {
        public static material_model create(material_db_record material, material_strength_lookup strength, LightweightUserUnitsFacade userUnits, bool autoSelected = false)
        {
            // Strengths missing from the lookup stay null. Shear strength takes the shear yield
            // strength when there is one, else the shear ultimate strength. Both bending strengths
            // take the first item of their effective extreme fiber strength pairs. The shear
            // modulus is converted under the same elastic_modulus semantic as the elastic modulus.
            return new material_model
            {
                reference = new material_reference { id = material.id, autoSelected = autoSelected },
                renderHint = material.category,
                elasticModulus = material.elasticModulus.losslessConvertToUserUnits("elastic_modulus", userUnits),
                shearModulus = material.shearModulus?.losslessConvertToUserUnits("elastic_modulus", userUnits),
                weightDensity = material.weightDensity.losslessConvertToUserUnits("mass_volume_density", userUnits),
                yieldStrength = strength.yieldStrength?.resultingValue.losslessConvertToUserUnits("pressure", userUnits),
                minimumTensileStrength = strength.ultimateStrengthTension?.resultingValue.losslessConvertToUserUnits("pressure", userUnits),
                bendingStrength = strength.fiberStrength?.effectivePositiveExtremeFiberStrength?.Item1.losslessConvertToUserUnits("pressure", userUnits),
                negativeBendingStrength = strength.fiberStrength?.effectiveNegativeExtremeFiberStrength?.Item1.losslessConvertToUserUnits("pressure", userUnits),
                shearStrength = (strength.yieldStrengthShear ?? strength.ultimateStrengthShear)?.losslessConvertToUserUnits("pressure", userUnits),
            };
        }
    }
}
