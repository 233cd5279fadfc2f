/*
 * Samples circular arcs as point lists for the rounded corners of cross-section outlines. The
 * raster quality sets the number of samples.
 */
using beamer.crosssection;
using jalrofen.drawing;
using jalrofen.util.collections;
using jalrofen.utils;
using jalrofen.vectors;

namespace beamer.model.crosssection.raster; 

internal static class PathUtils {
    /// <summary>
    /// Calls counter_clockwise with direction 1, which flips the sign of every rotation angle
    /// relative to that method's default of −1.
    /// </summary>
    public static point[] clockwise(
        Vector          center, Vector r0, double startTheta, double endTheta, RasterQuality quality,
        double direction = -1
    ) =>
        counter_clockwise(center, r0, startTheta, endTheta, quality, direction: 1);

    public static point[] counter_clockwise(
        Vector          center, Vector r0, double startTheta, double endTheta, RasterQuality quality,
        double direction = -1
    ) {
        // Points per arc, endpoints included. unsafe_minimal yields an empty arc, and any unlisted
        // value makes the switch expression throw.
        var count = quality switch {
                                     RasterQuality.unsafe_minimal => 0,
                                     RasterQuality.drawing_low    => 3,
                                     RasterQuality.drawing_high   => 7,
                                     RasterQuality.fast_calculation => 7,
                                     RasterQuality.calculation    => 11,
                                 };

        var path = new point[count];
        for (var i = 0; i < count; i++) {
            // The fraction i / (count − 1) runs from 0 to 1, e.g. drawing_low's 3 points use 0,
            // 0.5 and 1.
            var θ = MathUtils.interpolate(
                (double) i / (count - 1),
                startTheta, endTheta
            );

            // Each point is r0 rotated about the z axis by the signed angle and added to the
            // centre.
            path[i] = (point) (center._3d + r0._3d * Matrix.RotationZ(direction * θ));
        }

        // A zero radius replaces the whole arc with the centre point, giving a sharp corner.
        return r0.Magnitude == 0 ? new point[] { (point) center, } : path;
    }
}
