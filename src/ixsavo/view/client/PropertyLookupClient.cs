/*
 * Passes the shape and property key straight to PropertyLookup.tryGetValue and returns its value
 * with units unchanged, or null.
 */
using beamer.crosssection;
using beamer.model.db;
using beamer.model.shape;
using ixtaro.numerics;

namespace ixsavo.view.client;

internal static class PropertyLookupClient
{
    public static value_with_units? tryGetValue(ShapeInfo shape, shape_property_key prop)
    {
        return PropertyLookup.tryGetValue(shape, prop);
    }
}
