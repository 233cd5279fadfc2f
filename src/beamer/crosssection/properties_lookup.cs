/*
 * Resolves one property value for a shape: it returns the stored value when there is one, and
 * otherwise derives certain properties from others. For weight, it multiplies the shape's area by
 * the weight density of the default material chosen from the shape's descriptor.
 */
using beamer.material;
using beamer.model.db;
using beamer.model.shape;
using ixtaro.numerics;
using static ixtaro.numerics.ValueWithUnitsExtensions;

namespace beamer.crosssection;

static class PropertyLookup
{
    public static value_with_units? tryGetValue(ShapeInfo shape, shape_property_key prop)
    {
        var fetchedValue = shape.get(prop);
        if (fetchedValue != null ) return fetchedValue;
        
        switch (prop)
        {
            case shape_property_key.weight: return computeLinearDensity(shape);
            case shape_property_key.inertia_xx: return shape.get(shape_property_key.inertia_xy);
        }

        // Other missing properties yield no value.
        return default;
    }

    /// <summary>
    /// Linear weight is area times weight density, both in default units. For example, an area of
    /// 0.01 and a density of 77000 give 770 per unit length, tagged as force density.
    /// </summary>
    private static value_with_units computeLinearDensity(ShapeInfo shape)
    {
        var descriptor = shape.getDescriptor();
        var defaultMaterial = ShapeToDefaultMaterial.getDefaultMaterial(in descriptor);
        return (shape.Area.ValueInDefaultUnits * defaultMaterial.weightDensity.ValueInDefaultUnits)
            .withUnitsOf(MeasurementType.ForceDensity);
    }
}
