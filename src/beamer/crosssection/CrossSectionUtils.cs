/*
 * Turns a CrossSectionModel at a clockwise rotation into rasterized point paths through
 * RasterizeUtils, then into results: section properties through ShapePropertiesCalculator, a
 * self-intersection test through PathMath, and a sample axis over a rectangle. Each call
 * rasterizes the model again, and the raster quality is chosen per purpose: calculation quality
 * for properties, unsafe_minimal for the intersection test.
 */
using beamer.model.calculation;
using beamer.model.crosssection;
using beamer.model.render;
using jalrofen.drawing;
using jalrofen.vectors;

namespace beamer.crosssection;

static class CrossSectionUtils
{

    /// <summary>
    /// Fixes the quality at RasterQuality.calculation and drops the rasterized paths, keeping only
    /// the computed results.
    /// </summary>
    public static computed_shape_property_results computePropertiesPrecise(in CrossSectionModel highLevel, in int degreesClockwise)
        => computeProperties((highLevel, degreesClockwise), RasterQuality.calculation).results;
    
    


    /// <summary>
    /// Returns the rasterized paths together with the results, so a caller that also draws the
    /// section does not have to rasterize it a second time.
    /// </summary>
    public static (rasterized_path[] path, computed_shape_property_results results) computeProperties((CrossSectionModel model, int rotation) highLevelModel, RasterQuality precision)
    {
        var highLevel = highLevelModel.model;
        int degreesClockwise = highLevelModel.rotation;
        
        var rasterizedPath = RasterizeUtils.rasterize(in highLevel, degreesClockwise, in precision);
        // The properties calculator works on plain point arrays, so the wrapped paths are
        // unwrapped first; the wrapped form is still what gets returned.
        var arrayPath = rasterized_path.unwrap(rasterizedPath);
        var computedProperties = ShapePropertiesCalculator.computeProperties(in arrayPath);

        return (rasterizedPath, computedProperties);
    }

    public static bool computeSelfIntersects(in CrossSectionModel highLevel, in int degreesClockwise)
    {
        // Uses the coarsest raster quality because this only answers a yes/no question, and
        // PathMath.selfIntersects compares every segment with every other one.
        var rasterCrossSection = RasterizeUtils.rasterize(in highLevel, degreesClockwise, RasterQuality.unsafe_minimal);

        return PathMath.selfIntersects(rasterCrossSection);
    }
    
    /// <summary>
    /// Produces gridSize values spanning the rectangle from Top to Bottom, which can serve as y
    /// positions for the stress profile methods.
    /// </summary>
    public static Vector generateCrossSectionAxis(rectangle sectionWrapperRect, int gridSize)
        => Vector.Linear(sectionWrapperRect.Top, sectionWrapperRect.Bottom, gridSize);

}
