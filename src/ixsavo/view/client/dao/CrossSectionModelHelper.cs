using System;
using beamer.model.calculation;
using jalrofen.config;
using ixtaro.numerics;
using ixsavo.model.design;

namespace ixsavo.view.client.dao;

internal static class CrossSectionModelHelper
{
    public static int getDegreesClockwise(cross_section_reference? reference)
    {
        return (int)Math.Round(reference?.rotation ?? 0) % 360;
    }

    /// <summary>
    /// Points the design at a stored custom cross-section (its id, revision and rotation) and takes the
    /// section's computed moment of inertia and area (internal units, as rotated) in the user's units.
    /// </summary>
    public static void setCrossSection(IBeamSetupModel design, PersistedCrossSectionModel section, LightweightUserUnitsFacade userUnits, int degreesClockwise, computed_shape_property_results properties)
    {
        design.crossSection = new geometry_model()
        {
            reference = new cross_section_reference()
            {
                id = section.id,
                revision = section.revision,
                rotation = degreesClockwise % 360
            },
            renderHint = section.renderHint,
            momentOfInertia = (properties.total.Ix * InertiaUnits.Meter.key).losslessConvertToUserUnits("inertia", userUnits),
            area = (properties.area_props.area * AreaUnits.Meter.key).losslessConvertToUserUnits("area", userUnits)
        };
    }
}
