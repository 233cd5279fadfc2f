/*
 * Computes the plastic section modulus and neutral-axis position about both axes. The section is
 * rasterized at 0° and again at 90°, and each orientation is handled the same way. A bisection
 * finds the horizontal line where the area on the Y ≥ side equals the area on the Y ≤ side. The
 * modulus then sums area times centroid distance from that line for both sides of every path. The
 * neutral axis reported back is the offset of that line from the top of the first path's bounding
 * box, not the absolute height.
 */
using System;
using System.Linq;
using beamer.model.crosssection;
using beamer.model.render;
using jalrofen.drawing;
using jalrofen.util.collections;
using static jalrofen.util.collections.SystemCollectionsExtensions;

namespace beamer.crosssection;

struct plastic_results
{
    public double plastic_section_modulus_xx { get; set; }
    public double plastic_neutral_axis_xx { get; set; }
    public double plastic_section_modulus_yy { get; set; }
    public double plastic_neutral_axis_yy { get; set; }
}

static class PlasticSectionModulusUtils
{
    /// <summary>
    /// Rotating by 90° turns the yy problem into the same horizontal-axis problem, so one routine
    /// serves both directions.
    /// </summary>
    public static plastic_results compute(CrossSectionModel highLevel, RasterQuality precision)
    {
        (double plastic_section_modulus, double plastic_neutral_axis) xxPlasticResult;
        (double plastic_section_modulus, double plastic_neutral_axis) yyPlasticResult;
        
        double degreesClockwise = 0;
        xxPlasticResult = _compute(RasterizeUtils.rasterize(in highLevel, in degreesClockwise, in precision));

        degreesClockwise = 90;
        yyPlasticResult = _compute(RasterizeUtils.rasterize(in highLevel, in degreesClockwise, in precision));
        return new plastic_results()
        {
            plastic_section_modulus_xx = xxPlasticResult.plastic_section_modulus,
            plastic_neutral_axis_xx = xxPlasticResult.plastic_neutral_axis,
            plastic_section_modulus_yy = yyPlasticResult.plastic_section_modulus,
            plastic_neutral_axis_yy = yyPlasticResult.plastic_neutral_axis
        };
    }
    
    static (double plastic_section_modulus, double plastic_neutral_axis) _compute(rasterized_path[] paths)
    {
        var innerPaths = rasterized_path.unwrap(paths);
        var (plasticNeutralAxis, plasticNeutralAxisTrimDelta) = PlasticSectionModulusCalculator.computePlasticNeutralAxis(in innerPaths);
        double compute = PlasticSectionModulusCalculator.compute(in innerPaths,plasticNeutralAxis);
        // Returns the offset from the bounding box top, not the absolute axis, in the neutral-axis
        // slot.
        return (compute, plasticNeutralAxisTrimDelta);
    }
}

static class PlasticSectionModulusCalculator
{
    const int BISECT_ITERATIONS = 20;
        
        
    /// <summary>
    /// Computes Z = Σ A·|d| over the two sides of the axis for every path. For example, a 2×4
    /// rectangle cut at mid-height has two halves of area 4, each with its centroid 1 away, so Z =
    /// 8 = b·h²/4.
    /// </summary>
    public static double compute(in point[][] paths, double plasticNeutralAxis)
    {
        var innerSummation = paths.map(path =>
        {
            var trimmedbelowNeutralAxis = PathClipper.trim(path, plasticNeutralAxis, true).path;
            var trimmedAboveNeutralAxis = PathClipper.trim(path, plasticNeutralAxis, false).path;

            var properties_below = ShapePropertiesCalculator.computeCenterOfMassAndAreaAndPerimeter(trimmedbelowNeutralAxis);
            var properties_top = ShapePropertiesCalculator.computeCenterOfMassAndAreaAndPerimeter(trimmedAboveNeutralAxis);

            var i = Math.Abs(properties_below.centerOfMass.Y - plasticNeutralAxis) * properties_below.area;
            var j = Math.Abs(properties_top.centerOfMass.Y - plasticNeutralAxis) * properties_top.area;

            return i + j;
        });

        return innerSummation.Sum();
    }
    
    /// <summary>
    /// Positive when more area lies on the Y ≥ cy side, summed across all paths. Zero means cy
    /// splits the area equally.
    /// </summary>
    static double areaDiff(in point[][] paths, double cy)
    {
        var innerSummation = paths.map(path =>
        {
            var trimmedAboveStrongAxis = PathClipper.trim(path, cy, true).path;
            var trimmedbelowStrongAxis = PathClipper.trim(path, cy, false).path;

            var a_above = ShapePropertiesCalculator.computeCenterOfMassAndAreaAndPerimeter(trimmedAboveStrongAxis).area;
            var a_below = ShapePropertiesCalculator.computeCenterOfMassAndAreaAndPerimeter(trimmedbelowStrongAxis).area;

            return a_above - a_below;

        });

        return innerSummation.Sum();
    }

    /// <summary>
    /// The search interval comes from the first path's bounding box only, so that path is expected
    /// to enclose the others.
    /// </summary>
    public static (double plasticNeutralAxis, double plasticNeutralAxisTrimDelta) computePlasticNeutralAxis(in point[][] paths)
    {
        var enclosingRectangle = rectangle.WrapperFor(paths[0]);
        double plasticNeutralAxis = bisect(in paths, min: enclosingRectangle.Top, max: enclosingRectangle.Bottom);
        double plasticNeutralAxisTrimDelta = plasticNeutralAxis - enclosingRectangle.Top;

        return (plasticNeutralAxis, plasticNeutralAxisTrimDelta);
    }

    /// <summary>
    /// A fixed 20 halvings shrink the interval by a factor of about a million. The loop stops early
    /// only on an exact zero difference. A positive difference moves min to the midpoint and a
    /// negative one moves max, so the interval closes on the balancing line.
    /// </summary>
    static double bisect(in point[][] paths, double min, double max)
    {
        for (int i = 0; i < BISECT_ITERATIONS; i++)
        {
            double medium = 0.5 * (min + max);
            double diff = areaDiff(in paths, medium);
            if (diff > 0)
                min = medium;
            else if (diff < 0)
                max = medium;
            else
                break;
        }

        return 0.5 * (min + max);
    }
}
