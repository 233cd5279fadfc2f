using System;

using beamer.model.calculation;

using jalrofen.drawing;
using jalrofen.system;
using jalrofen.utils;
using jalrofen.vectors;

using ixtaro.numerics;

namespace beamer.crosssection;

/**
 * ShapePropertiesCalculator computes
 *   - area properties:
 *       - area
 *       - center of mass
 *       - perimeter
 *   - second moments
 * of polygonal areas with holes.
 *
 * A cross section has at most two layers: an outer path wound counterclockwise
 * and an inner path (the hole) wound clockwise.
 *
 * 1. The area, center of mass and perimeter of each layer come from the shoelace formula
 *    (https://en.wikipedia.org/wiki/Shoelace_formula); the layers are then combined.
 * 2. The second moments of area are summed over the edges of each layer.
 */
internal static class ShapePropertiesCalculator {
    /// <summary>
    /// Returns the shoelace results for the outer path and, when present, the inner path. Throws on
    /// an empty array, because paths[0] is read unconditionally.
    /// </summary>
    public static (first_and_second_order_props, first_and_second_order_props?) computeAreaProperties(
        in point[][] paths
    ) {
        // You can only have up to 2 layers: `outer` and `inner`.
        Conditions.assert.isTrue(paths.Length <= 2);

        var outer = paths[0];
        var inner = paths.Length == 2 ? paths[1] : null;

        // The outer path is expected counterclockwise, so its area comes out positive.
        var area_outer = computeCenterOfMassAndAreaAndPerimeter(outer);
        // The inner path is expected clockwise, so its area comes out negative and later subtracts
        // from the outer area when the two are summed.
        var area_inner = inner != null ? computeCenterOfMassAndAreaAndPerimeter(inner) : (first_and_second_order_props?)null;

        return (area_outer, area_inner);
    }

    /// <summary>
    /// Full section properties: combined area and centroid, second moments about that centroid,
    /// extreme fiber distances, elastic section moduli and radii of gyration.
    /// </summary>
    public static computed_shape_property_results computeProperties(
        in point[][] paths
    ) {
        // You can only have up to 2 layers: `outer` and `inner`.
        Conditions.assert.isTrue(paths.Length <= 2);

        var outer = paths[0];
        var inner = paths.Length == 2 ? paths[1] : null;

        (var area_outer, var area_inner) = computeAreaProperties(in paths);

        // Combine the area properties of the layers.
        var area_properties = combine((area_outer, area_inner));

        // Compute second moments for outside and combine. Both layers are summed
        // about the combined center of mass.
        var ix_iy_outer = computeMomentsOfInertia(outer, area_properties.centerOfMassInAbsoluteCoordinates);

        // Compute the Ix Iy
        var Ix = ix_iy_outer.Ix;
        // The inner path's clockwise winding makes its Ix and Iy negative, so adding them removes
        // the hole. Example: a 10x10 outer square with a 4x4 centred hole gives 833.33 + (-21.33)
        // = 812.0.
        var Iy = ix_iy_outer.Iy;
        if (inner != null) {
            var ix_iy_inner = computeMomentsOfInertia(inner, area_properties.centerOfMassInAbsoluteCoordinates);
            Ix += ix_iy_inner.Ix;
            Iy += ix_iy_inner.Iy;
        }

        // Derived results.
        var computed_result = new computed_layer_properties() {
            Ix = Ix,
            Iy = Iy,
            boundingRectangle = rectangle.WrapperFor(outer),
            externalPerimeter = area_outer.perimeter
        };

        // The bounding rectangle comes from the outer path only; a hole lies inside it and cannot
        // move the extreme fibers.
        var center = area_properties.centerOfMassInAbsoluteCoordinates;
        // Largest horizontal distance from the centroid to the bounding box. It divides Iy,
        // because bending about y stresses fibers spread along x.
        computed_result.extremeFiberDistanceX = Math.Max(
            Math.Abs(computed_result.boundingRectangle.Left - center.X),
            Math.Abs(computed_result.boundingRectangle.Right - center.X)
        );
        // Largest vertical distance from the centroid to the bounding box. It divides Ix.
        computed_result.extremeFiberDistanceY = Math.Max(
            Math.Abs(computed_result.boundingRectangle.Top - center.Y),
            Math.Abs(computed_result.boundingRectangle.Bottom - center.Y)
        );

        // Example: a 2 wide by 4 tall centred rectangle has Ix = 2*4^3/12 = 10.667 and extreme
        // distance 2, giving 5.333.
        computed_result.elastic_section_modulus_x = Ix / computed_result.extremeFiberDistanceY;
        computed_result.elastic_section_modulus_y = Iy / computed_result.extremeFiberDistanceX;

        // sqrt(I/A). For the same rectangle: sqrt(10.667/8) = 1.155. A zero combined area yields
        // Infinity or NaN here rather than an exception.
        computed_result.radius_of_gyration_xx = Math.Sqrt(Ix / area_properties.area);
        computed_result.radius_of_gyration_yy = Math.Sqrt(Iy / area_properties.area);
        return new computed_shape_property_results() {
            total = computed_result,
            area_props = area_properties
        };
    }

    /// <summary>
    /// Merges layer results by signed area. The flags record a layer wound against the expected
    /// direction; this method does not correct it.
    /// </summary>
    public static computed_layer_area_properties combine((first_and_second_order_props, first_and_second_order_props?) a) {
        var (outer, inner_maybe) = a;
        if(!inner_maybe.HasValue) {
            return new computed_layer_area_properties() {
                area = outer.area,
                centerOfMassInAbsoluteCoordinates = outer.centerOfMass,
                perimeter = outer.perimeter,
                area1Flipped = outer.area < 0  // Check for clockwise orientation of outer layer.
            };
        }
        // Area-weighted centroid. Example: a 10x10 outer square (area 100, center (5,5)) and a 4x4
        // hole (area -16, center (5,5)) give area 84, center (5,5) and perimeter 40 + 16 = 56. If
        // the combined area is zero, the division produces NaN.
        var inner = inner_maybe!.Value;
        var area_outer = outer.area;
        var area_inner = inner.area;
        var center_outer = outer.centerOfMass;
        var center_inner = inner.centerOfMass;
        var combined_area = area_outer + area_inner;

        var combined_centerOfMassRelativeToReferenceArea =
            (area_outer * center_outer + area_inner * center_inner) / (combined_area);

        return new computed_layer_area_properties() {
            area = combined_area,
            centerOfMassInAbsoluteCoordinates = combined_centerOfMassRelativeToReferenceArea,
            perimeter = outer.perimeter + inner.perimeter,
            area1Flipped = outer.area < 0, // Check for clockwise orientation of outer layer.
            area2Flipped = inner.area > 0 // Check for counter-clockwise orientation of the inner layer.
        };
    }


    /**
     * Computes the second moments of area, Ix and Iy, about the given center.
     */
    private static fourth_order_props computeMomentsOfInertia(point[] path, Vector center) {
        // An empty path contributes nothing to the second moments.
        if(path.Length == 0) {
            return new fourth_order_props() { Ix = 0, Iy = 0 };
        }
        // The path must repeat its first point at the end. The loop then walks n-1 edges, and that
        // includes the closing edge.
        assertClosedPath(path);
        
        var Ix = 0.0; var Iy = 0.0;
        
        var path_length = path.Length;

        // Coordinates are shifted to the given center first, so the sums are directly about that
        // point and no parallel-axis correction is needed.
        var (cx, cy) = (center.X, center.Y);

        var p0 = path[0];
        for(var i = 0; i < path_length - 1; i++) {
            var p1 = path[i+1];
            var (x0, y0) = (p0.X-cx, p0.Y-cy);
            var (x1, y1) = (p1.X-cx, p1.Y-cy);
            // Each edge adds (y0^2 + y0*y1 + y1^2) times the edge's cross product. Over a unit
            // square about (0.5, 0.5), the total is 1, so Ix = 1/12 after scaling.
            Ix += (y0 * y0 + y0 * y1 + y1 * y1) * (x0 * y1 - x1 * y0);
            Iy += (x0 * x0 + x0 * x1 + x1 * x1) * (x0 * y1 - x1 * y0);
            p0 = p1;
        }
        Ix = (1d/12) * Ix;
        Iy = (1d/12) * Iy;

        return new fourth_order_props() { Ix = Ix, Iy = Iy };
    }




    /**
     * Given a path, this computes the shoelace theorem for the area and center of mass,
     * and also sums up the perimeter.
     */
    public static first_and_second_order_props computeCenterOfMassAndAreaAndPerimeter(point[] path) {
        // An empty path yields zero area and perimeter with the centroid at the origin.
        if(path.Length == 0) {
            return new first_and_second_order_props() {
                centerOfMass = Vector.dim2,
                area = 0,
                perimeter = 0
            };
        }
        assertClosedPath(path);

        var path_length_minus_1 = path.Length - 1;

        var area = 0.0;
        var center_x = 0.0;
        var center_y = 0.0;
        var perimeter = 0.0;

        var p0 = path[0];
        for(var i = 0; i < path_length_minus_1; i++) {
            var p1 = path[i+1];
            var (x0, y0) = (p0.X, p0.Y);
            var (x1, y1) = (p1.X, p1.Y);
            // Twice the signed area of the triangle from the origin to this edge. It is positive
            // for counterclockwise traversal.
            var base_act = x0 * y1 - x1 * y0;
            area += base_act;
            center_x += (x0 + x1) * base_act;
            center_y += (y0 + y1) * base_act;
            var (dx, dy) = (x1 - x0, y1 - y0);
            perimeter += Math.Sqrt(dx * dx + dy * dy);
            p0 = p1;
        }

        // Example: the square (0,0),(2,0),(2,2),(0,2),(0,0) sums to 8, so the area is 4. The
        // center sums are 24 each, and 24/(6*4) = 1, giving the center (1,1).
        area /= 2;
        // The signed area is used, so a clockwise path still gives the correct centroid. A
        // zero-area path gives Infinity or NaN here.
        center_x /= 6 * area;
        center_y /= 6 * area;

        return new first_and_second_order_props() {
            centerOfMass = Vector.ofValues(new [] {center_x, center_y}),
            area = area,
            perimeter = perimeter
        };
    }

    /// <summary>
    /// The endpoints are compared approximately, so floating-point rounding in generated paths does
    /// not fail the assertion.
    /// </summary>
    private static void assertClosedPath(point[] path) {
        var a = NumericVector.approx((Vector)path[0]);
        var b = NumericVector.approx((Vector)path[path.Length - 1]);
        Conditions.assert.equals(a, b,
            "Path does not start and end with the same point.");
    }
}
