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

    /// <summary> Whether the design's geometry is taken from a cross-section (one of the library's or a custom one). </summary>
    public static bool hasCrossSection(geometry_model geometry)
    {
        return geometry.reference != null;
    }

    /// <summary> Whether the section is one of the library's (it has a designation) rather than a custom one. </summary>
    public static bool referencesDatabaseCrossSection(cross_section_reference? reference)
    {
        return reference?.designationId != null;
    }

    /// <summary> Whether the design's moment of inertia is the user's own number rather than a section's. </summary>
    public static bool isCustomMomentOfInertia(IBeamSetupModel model)
    {
        return !hasCrossSection(model.crossSection);
    }

    /// <summary> Gives the design the user's moment of inertia: the geometry no longer comes from a section. </summary>
    public static void setCustomMomentOfInertia(IBeamSetupModel model, value_with_units momentOfInertia)
    {
        model.crossSection = model.crossSection with { reference = null, renderHint = null, momentOfInertia = momentOfInertia };
    }

    /// <summary> Gives the design the user's cross-sectional area: the geometry no longer comes from a section. </summary>
    public static void setCustomArea(IBeamSetupModel model, value_with_units area)
    {
        model.crossSection = model.crossSection with { reference = null, renderHint = null, area = area };
    }
}
