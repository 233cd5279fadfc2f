/*
 * Computes principal-axis data for angle and lipped-angle sections. angle reads the leg lengths
 * and a thickness according to source.type. It forms a product-of-inertia term beta and returns
 * the principal angle together with beta. props uses that angle unless source.theta overrides it,
 * rasterizes the section model rotated by the angle, and reads inertias, section moduli, radii of
 * gyration and area from the raster's computed properties. Any other type string throws
 * SwitchExpressionException.
 */
using System;
using System.Runtime.CompilerServices;
using jalrofen.drawing;
using beamer.crosssection;
using beamer.model.render;
using ixtaro.numerics;

namespace ixsavo.calculation.properties
{
    static class Angle
    {
        public static (double theta, double beta) angle(properties_source source)
        {
            value_with_units a, b;
            switch (source.type)
            {
                case "angle": a = source.angle.horizontalLegLength; break;
                case "lipped_angle": a = source.lipped_angle.horizontal_leg_length; break;
                default: throw new SwitchExpressionException(source.type);
            }

            switch (source.type)
            {
                case "angle": b = source.angle.verticalLegLength; break;
                case "lipped_angle": b = source.lipped_angle.vertical_leg_length; break;
                default: throw new SwitchExpressionException(source.type);
            }

            double thickness;
            switch (source.type)
            {
                // A plain angle with unequal leg thicknesses uses the thinner leg.
                case "angle": thickness = Math.Min((double)source.angle.horizontalLegThickness, (double)source.angle.verticalLegThickness); break;
                case "lipped_angle": thickness = (double)source.lipped_angle.thickness; break;
                default: throw new SwitchExpressionException(source.type);
            }

            // Each leg length less the thickness; for a leg a = 100 with thickness 10, y_p is 90.
            var y_p = (double)a - thickness;
            var x_p = (double)b - thickness;
            var Ix = source.inertia_xx;
            var Iy = source.inertia_yy;
            var beta = y_p * (double)a * x_p * (double)b * thickness / (4 * ((double)a + x_p));
            // The sign of beta depends on which reduced leg is longer, which sets the direction of
            // the principal rotation.
            if (x_p > y_p)
            {
                beta *= -1;
            }
            // Equal legs take exactly π/4 directly instead of the arctangent, whose denominator Iy
            // - Ix can be zero in that case; otherwise theta is half of atan(2·beta / (Iy - Ix)).
            var temp = (double)a == (double)b ? Math.PI / 4 : 0.5 * Math.Atan(2 * beta / (Iy - Ix));
            return (temp, beta);

        }

        public static angle_props props(properties_source source)
        {
            var (computedTheta, _) = angle(source);
            var theta = source.theta ?? computedTheta;

            // Compute section properties
            // ----------------
            // calculation-resolution raster version of rotated cross-section
            var rasterizedCrossSection = rasterized_path.unwrap(RasterizeUtils.rasterize(source.model, -theta / Math.PI * 180, RasterQuality.calculation));
            // compute full section properties using raster cross-section
            var calculatedProps = ShapePropertiesCalculator.computeProperties(rasterizedCrossSection);

            // The raster is rotated by -theta converted to degrees (θ = π/4 gives -45), so its Ix
            // and Iy are the principal-axis values; Iz takes the raster's Iy and Iw takes its Ix.
            var Iz = calculatedProps.total.Iy;
            var Iw = calculatedProps.total.Ix;
            var Sz = calculatedProps.total.elastic_section_modulus_y;
            var Sw = calculatedProps.total.elastic_section_modulus_x;
            var area = calculatedProps.area_props.area;
            // Radii of gyration follow r = √(I / A).
            var rz = Math.Sqrt(Iz / area);
            var rw = Math.Sqrt(Iw / area);
            // return basic angle props
            return new()
            {
                theta = theta,
                Iw = Iw,
                Iz = Iz,
                Sw = Sw,
                Sz = Sz,
                rw = rw,
                rz = rz,
                area = area
            };
        }

    }

}
