/*
 * Builds per-unit stress profiles over a cross section from the section's Ix and centroid height.
 * The normal profile is (y − centroid)/Ix at each sampled y. The shear profile clips every path to
 * its part at or above y with PathClipper.trim. It then takes the first moment S of that clipped
 * area about the centroid and the section width at y, summed from the trim crossings, and forms
 * S/(Ix·width). Both public methods walk the given y vector point by point and return a vector of
 * the same length.
 */
using beamer.model.calculation;
using beamer.model.render;
using jalrofen.drawing;
using jalrofen.util.collections;
using jalrofen.vectors;
using static jalrofen.system.Conditions;
using static jalrofen.util.collections.SystemCollectionsExtensions;

namespace beamer.crosssection;

/// <summary>
/// Holds the two section values that both profiles need: the second moment about the horizontal
/// axis, and the centroid's y in the same absolute coordinates as the sampled positions.
/// </summary>
struct internal_stress_props
{
    public double Ix { get; set; }
    public double centerOfMassInAbsoluteCoordinatesY { get; set; }
}

static class InternalStressProfileMultipliers
{

    public static Vector calculateShearStressProfileMultiplier(Vector yPositions, rasterized_path[] highFidelity, internal_stress_props props)
    {
        var retVal = Vector.ofSize(yPositions.Length);
        for (int i = 0; i < yPositions.Length; i++)
        {
            retVal[i] = calculateShearStressMultiplierAtY(yPositions[i], highFidelity, props);
        }
        return retVal;
    }
    
    /// <summary>
    /// Computes the classic shear ratio Q/(I·b) at one height y; multiplying it by the shear force
    /// gives the stress.
    /// </summary>
    private static double calculateShearStressMultiplierAtY(double y, rasterized_path[] highFidelity, internal_stress_props props)
    {
        (point[] path, double[] crossings)[] trimmedaboveTrimAxis = rasterized_path.unwrap(highFidelity)
            .map(path=>PathClipper.trim(path, trimAxis: y, true))
            .toArray();
        
        // Only the clipped outlines feed the area calculation; the crossing x values are kept
        // apart to measure the width.
        var trimmedPath = trimmedaboveTrimAxis
            .map(a=>a.path)
            .toArray();
            
        var trimmed_properties = ShapePropertiesCalculator.combine(ShapePropertiesCalculator.computeAreaProperties(trimmedPath));
        // A cut at or beyond the top of the section leaves no area, so the shear there is zero
        // rather than a division involving empty geometry.
        if (trimmed_properties.area <= 0) return 0;
        // S is the first moment of the clipped area: its area times the distance of its centroid
        // from the section centroid. For example, an area of 6 whose centroid lies 2 above it
        // gives S = 12.
        double S = trimmed_properties.area * (trimmed_properties.centerOfMassInAbsoluteCoordinates.Y - props.centerOfMassInAbsoluteCoordinatesY);

        double width = computePositiveLength(trimmedaboveTrimAxis.flatMap(a=>a.crossings).toArray());
        // A zero width would make the division blow up, so those heights also report zero shear.
        if (width <= 0) return 0;

        double Ix = props.Ix;

        double tau = S / (Ix * width);

        return tau;
    }
    
    public static Vector calculateNormalStressProfileMultiplier(Vector yPositions, internal_stress_props props)
    {
        var retVal = Vector.ofSize(yPositions.Length);
        for (int i = 0; i < yPositions.Length; i++)
        {
            retVal[i] = calculateNormalStressMultiplierAtY(yPositions[i], props);
        }
        return retVal;
    }
    
    
    /// <summary>
    /// Linear bending ratio. For example, y = 10, a centroid at 4 and Ix = 200 give 0.03, and
    /// points below the centroid come out negative.
    /// </summary>
    private static double calculateNormalStressMultiplierAtY(double y, internal_stress_props props)
        => (y - props.centerOfMassInAbsoluteCoordinatesY) / props.Ix;
    


    
    /// <summary>
    /// Measures the total width of material on a cut line. The sorted crossings pair up as
    /// enter/exit, and the code sums each pair's gap. For example, the crossings [5, 1, 9, 3] sort
    /// to [1, 3, 5, 9], giving (3−1)+(9−5) = 6.
    /// </summary>
    internal static double computePositiveLength(double[] _crossings)
    {
        // An odd number of crossings cannot be paired into intervals, so the count must be even.
        assert.equals(0, _crossings.Length%2, "Expected {0} but found {1}{2}", 0, "pc-cpl-64");

        var sorted = _crossings
            .sort(a => a)
            .toArray();

        var sum = 0.0;
        for (int i = 0; i < sorted.Length; i += 2)
        {
            sum += sorted[i+1] - sorted[i];
        }

        return sum;
    }


}
