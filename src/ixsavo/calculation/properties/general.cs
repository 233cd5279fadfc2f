/*
 * Derives shape-dependent section properties (symmetry class, shear-centre coordinates, polar
 * radius of gyration, flexural constant, flange centroid spacing and clear web height) by
 * switching on a section type string such as "i_beam" or "angle". Most methods read dimensions
 * from the matching typed member of a properties_source, so that member must be filled for the
 * type being asked about. Shear-centre coordinates feed polar_radius_of_gyration, and
 * flexural_constant reads those results back from source, so they must be computed and stored
 * first. Unknown types give null or symmetry.none rather than throwing.
 */
using System;
using beamer.model.crosssection;
using ixtaro.numerics;

namespace ixsavo.calculation.properties
{
    internal static class General
    {
        /// <summary>
        /// Compares two dimensions by relative difference in default units, so 100 and
        /// 100.0000000001 count as equal (difference 1e-10 over 100 gives 1e-12, below 1e-10) while
        /// rounding noise does not make a symmetric section asymmetric.
        /// </summary>
        static bool equals(value_with_units a, value_with_units b)
        {
            var difference = Math.Abs(a.ValueInDefaultUnits - b.ValueInDefaultUnits);
            var smaller = Math.Min(Math.Abs(a.ValueInDefaultUnits), Math.Abs(b.ValueInDefaultUnits));
            return smaller == 0 ? true : difference / smaller < 1e-10;
        }

        /// <summary>
        /// The model is cast to the concrete class named by the type string, so a type string that
        /// does not match the model's class throws InvalidCastException. Types not listed fall
        /// through to symmetry.none.
        /// </summary>
        public static ixsavo.model.calculation.symmetry getSymmetry(string shafterSectionType, CrossSectionModel model)
        {
            switch (shafterSectionType) {
                case "i_beam":
                    var iBeam = (IBeamCrossSection) model;
                    // An I-beam is doubly symmetric only when both its flange width and its flange
                    // thickness match top to bottom; otherwise it keeps only the vertical axis of
                    // symmetry.
                    if (equals(iBeam.topSectionLength, iBeam.bottomSectionLength) && equals(iBeam.topSectionThickness, iBeam.bottomSectionThickness)) {
                        return ixsavo.model.calculation.symmetry.doubly_symmetric;
                    }

                    return ixsavo.model.calculation.symmetry.singly_symmetric;
                case "rectangular_solid":
                case "rectangular_pipe":
                case "round_pipe":
                case "round_solid":
                    return ixsavo.model.calculation.symmetry.doubly_symmetric;
                case "t_beam":
                    return ixsavo.model.calculation.symmetry.singly_symmetric;
                case "c_channel":
                    var cChannel = (CChannelCrossSection) model;
                    // A channel never has a vertical axis of symmetry, so equal flanges give at
                    // most singly symmetric, about the horizontal axis.
                    if (equals(cChannel.topSectionLength, cChannel.bottomSectionLength) && equals(cChannel.topSectionThickness, cChannel.bottomSectionThickness)) {
                        return ixsavo.model.calculation.symmetry.singly_symmetric;
                    }

                    return ixsavo.model.calculation.symmetry.none;
                case "lipped_c_channel":
                    return ixsavo.model.calculation.symmetry.singly_symmetric;
                case "angle":
                    var angle = (AngleCrossSection) model;
                    // Equal legs in both length and thickness make the angle mirror-symmetric
                    // about its diagonal.
                    if (equals(angle.horizontalLegLength, angle.verticalLegLength) && equals(angle.horizontalLegThickness, angle.verticalLegThickness)) {
                        return ixsavo.model.calculation.symmetry.singly_symmetric;
                    }

                    return ixsavo.model.calculation.symmetry.none;
                case "lipped_angle":
                    var lippedAngle = (LippedAngleCrossSection) model;
                    if (equals(lippedAngle.horizontal_leg_length, lippedAngle.vertical_leg_length)) {
                        return ixsavo.model.calculation.symmetry.singly_symmetric;
                    }

                    return ixsavo.model.calculation.symmetry.none;
                case "lipped_z":
                    var lippedZ = (LippedZCrossSection) model;
                    if (equals(lippedZ.top_flange_width, lippedZ.bottom_flange_width)) {
                        return ixsavo.model.calculation.symmetry.doubly_symmetric;
                    }

                    return ixsavo.model.calculation.symmetry.none;
            }

            return ixsavo.model.calculation.symmetry.none;
        }

        /// <summary>
        /// Only rectangular pipes and solids can be square; every other type returns false.
        /// </summary>
        public static bool isSquare(properties_source source)
        {
            switch (source.type) {
                case "rectangular_pipe":
                    return equals(source.rectangular_pipe.totalHeight, source.rectangular_pipe.totalWidth);
                case "rectangular_solid":
                    return equals(source.rectangular_solid.height, source.rectangular_solid.width);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns the horizontal shear-centre coordinate used by polar_radius_of_gyration, with
        /// 0.0 for shapes that are symmetric about the vertical axis and null for types it does not
        /// handle.
        /// </summary>
        public static double? shear_center_x0(properties_source source)
        {
            switch (source.type) {
                case "i_beam":
                    return 0.0;
                case "c_channel":
                    return CChannel.shear_center_x0(source);
                case "lipped_c_channel":
                    return LippedCChannel.shear_center_x0(source);
                case "t_beam":
                    return 0.0;
                case "angle":
                    // For an angle the shear centre lies where the two leg midlines cross, so half
                    // the vertical leg thickness is taken off centroid_x.
                    return source.centroid_x - 0.5 * (double)source.angle.verticalLegThickness;
                case "rectangular_pipe":
                    return 0.0;
                case "rectangular_solid":
                    return 0.0;
                case "round_pipe":
                    return 0.0;
                case "round_solid":
                    return 0.0;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Asymmetric I-beams and channels without equal flanges break out of the switch and get
        /// null, which in turn makes polar_radius_of_gyration null.
        /// </summary>
        public static double? shear_center_y0(properties_source source)
        {
            switch (source.type) {
                case "i_beam":
                    if (source.symmetry == ixsavo.model.calculation.symmetry.doubly_symmetric)
                        return 0.0;
                    break;
                case "c_channel":
                    if (source.symmetry == ixsavo.model.calculation.symmetry.singly_symmetric)
                        return 0.0;
                    break;
                case "lipped_c_channel":
                    return 0.0;
                case "t_beam":
                    // The shear centre of a T lies on the mid-thickness line of the top flange,
                    // where it meets the web midline.
                    return source.centroid_y - 0.5 * (double)source.t_beam.topSectionThickness;
                case "angle":
                    return source.centroid_y - 0.5 * (double)source.angle.horizontalLegThickness;
                case "rectangular_pipe":
                    return 0.0;
                case "rectangular_solid":
                    return 0.0;
                case "round_pipe":
                    return 0.0;
                case "round_solid":
                    return 0.0;
            }

            return null;
        }

        /// <summary>
        /// Doubly symmetric sections return 1 at once because their shear centre sits at the
        /// centroid. Otherwise it reads shear_center_x0, shear_center_y0 and
        /// polar_radius_of_gyration already stored on source, and a null in any of them makes the
        /// result null. Example: x0 = 0.5, y0 = 0, radius 1 gives 1 - 0.25 / 1 = 0.75.
        /// </summary>
        public static double? flexural_constant(properties_source source)
        {
            if (getSymmetry(source.type, source.model) == ixsavo.model.calculation.symmetry.doubly_symmetric) {
                return 1;
            }

            double? x0 = source.shear_center_x0;
            double? y0 = source.shear_center_y0;
            double? radiusOfGyration = source.polar_radius_of_gyration;

            return 1 - (x0 * x0 + y0 * y0) / (radiusOfGyration * radiusOfGyration);
        }

        /// <summary>
        /// Switches on renderHint rather than a type string. It gives the distance between the
        /// mid-thickness lines of the two flanges: height 300, flanges 10 and 12 give 300 - 5 - 6 =
        /// 289.
        /// </summary>
        public static double? distance_between_centroids(CrossSectionModel _model)
        {
            switch (_model.renderHint) {
                case "i_beam":
                    var iBeam = (IBeamCrossSection) _model;
                    return (double)iBeam.totalHeight - 0.5 * (double)iBeam.topSectionThickness - 0.5 * (double)iBeam.bottomSectionThickness;
                case "c_channel":
                    var cChannel = (CChannelCrossSection) _model;
                    return (double)cChannel.totalHeight - 0.5 * (double)cChannel.topSectionThickness - 0.5 * (double)cChannel.bottomSectionThickness;
            }

            return null;
        }

        public static double? clear_web_height(properties_source source)
        {
            // The shape table's h_tw ratio multiplied by web thickness gives the clear web height
            // directly; when the shape, either value or the result is missing, the height is
            // estimated from the dimensions below.
            double? web_clear_height = (double?)source.shape?.get(beamer.model.db.shape_property_key.h_tw) * (double?)source.shape?.get(beamer.model.db.shape_property_key.web_thickness);
            if (web_clear_height != null) return web_clear_height;

            // Fillet allowance per flange as a multiple of the root radius.
            double estimated_clear_height_ratio = 1.3;

            switch (source.type) {
                case "i_beam":
                    double web_height_clear_of_fillet_i_beam = (double)source.i_beam.totalHeight - (double)source.i_beam.topSectionThickness - (double)source.i_beam.bottomSectionThickness;
                    double fillet_clearance_i_beam = 2.0 * estimated_clear_height_ratio * ((double?)source.i_beam.root_radius ?? 0);
                    // Example: height 300, flanges 10 and 10, root radius 15 gives 280 - 2 × 1.3 ×
                    // 15 = 241. A missing root radius counts as zero, leaving the full
                    // flange-to-flange height.
                    return web_height_clear_of_fillet_i_beam - fillet_clearance_i_beam;
                case "c_channel":
                    double web_height_clear_of_fillet_c_chann = (double)source.c_channel.totalHeight - (double)source.c_channel.topSectionThickness - (double)source.c_channel.bottomSectionThickness;
                    double fillet_clearance_c_chann = 2.0 * estimated_clear_height_ratio * ((double?)source.c_channel.root_radius ?? 0);
                    return web_height_clear_of_fillet_c_chann - fillet_clearance_c_chann;
                case "lipped_c_channel":
                    // A lipped channel has one uniform thickness and no root radius, so both
                    // flange thicknesses come off the total height.
                    return (double)source.lipped_c_channel.totalHeight - 2.0 * (double)source.lipped_c_channel.thickness;
            }

            return null;
        }

        /// <summary>
        /// Uses r0 = sqrt(x0² + y0² + (Ixx + Iyy) / A). Example: x0 = y0 = 0, Ixx = 8, Iyy = 2, A =
        /// 10 gives sqrt(1) = 1. It returns null when either shear-centre coordinate is unknown.
        /// </summary>
        public static double? polar_radius_of_gyration(properties_source source)
        {
            double? x0 = shear_center_x0(source);
            double? y0 = shear_center_y0(source);

            if (x0 == null || y0 == null) {
                return null;
            }

            return Math.Sqrt((double) (x0 * x0 + y0 * y0 + (source.inertia_xx + source.inertia_yy) / source.area)); //https://mdmetric.com/tool/K3_Torsional_constant_of_a_section.htm
        }
    }
}
