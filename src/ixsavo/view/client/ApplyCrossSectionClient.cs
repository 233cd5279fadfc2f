/*
 * Passes a library shape, its clockwise rotation in degrees and the user's units to
 * ApplyCrossSectionService, which builds a design's cross-section geometry.
 */
using beamer.model.shape;
using jalrofen.config;
using ixsavo.calculation;
using ixsavo.model.design;

namespace ixsavo.view.client;

internal static class ApplyCrossSectionClient
{
    public static geometry_model createGeometry(ShapeInfo? info, int degreesClockwise, LightweightUserUnitsFacade userUnits)
    {
        return ApplyCrossSectionService.createGeometry(info, degreesClockwise, userUnits);
    }
}
