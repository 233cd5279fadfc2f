/*
 * Computes the effective area Ae of a compression member with slender elements. For each plate
 * element of the profile it compares a width-to-thickness ratio with its limit, turns any excess
 * into a reduction fraction with be_reduction, and subtracts that fraction times the element's
 * area from the gross area. The Fcr passed in sets both the slenderness threshold and the size of
 * each reduction. Round pipes use a closed-form factor on D/t instead, and unlisted profile types
 * throw NotSupportedException.
 */
using static ixsavo.model.calculation.symmetry;
using System;
using ixsavo.model.calculation;

namespace ixsavo.steelaisc.compression
{
    static class E7
    {
        /// <summary>
        /// Each (double) cast of a nullable property throws when that property is null, so the
        /// profile must carry every dimension its case reads.
        /// </summary>
        static public double? Ae(section_properties profile, double Fcr)
        {
            switch (profile.type)
            {
                // TableB4_1a / case 6
                case "i_beam" or "c_channel" or "lipped_c_channel":
                    // TableB4_1a / case 7
                    var case7 = new
                    {
                        lambda = (double)profile.b / (double)profile.flange_thickness_tf,
                        lambda_r = 0.56 * Math.Sqrt(profile.elastic_modulus_E / (double)profile.yield_stress_Fy),
                    };

                    var type = profile.type switch
                    {
                        "i_beam" => slender_element_type.other,
                        "c_channel" => slender_element_type.other,
                        "lipped_c_channel" => slender_element_type.stiffened,
                        "lipped_z" => slender_element_type.stiffened,
                    };

                    var be_C_Flange = be_reduction(case7.lambda, case7.lambda_r, (double)profile.yield_stress_Fy, Fcr, type);

                    // TableB4_1a / case 12
                    var case12 = new
                    {
                        lambda = (double)profile.h / (double)profile.web_thickness_t_w,
                        lambda_r = 1.49 * Math.Sqrt(profile.elastic_modulus_E / (double)profile.yield_stress_Fy),
                    };

                    var be_C_Web = be_reduction(case12.lambda, case12.lambda_r, (double)profile.yield_stress_Fy, Fcr, slender_element_type.stiffened);

                    // Two flanges of bf·tf and one web of h·tw, each scaled by its own fraction.
                    var be_reduction_for_profile = (2 * be_C_Flange * (double)profile.full_flange_width_bf * (double)profile.flange_thickness_tf)
                                                 + (be_C_Web * (double)profile.h * (double)profile.web_thickness_t_w);
                    return profile.gross_area - be_reduction_for_profile;



                // TableB4_1a / case 8
                case "angle" or "lipped_angle":
                    // TableB4_1a / case 9
                    var case9 = new
                    {
                        lambda = (double)profile.b / (double)profile.thickness,
                        lambda_r = 0.45 * Math.Sqrt(profile.elastic_modulus_E / (double)profile.yield_stress_Fy),
                    };

                    // Both legs use the same 0.45√(E/Fy) limit and k = 0.22; they differ only in
                    // which leg length sets lambda.
                    var be_A_Unbuckled = be_reduction(case9.lambda, case9.lambda_r, (double)profile.yield_stress_Fy, Fcr, slender_element_type.other);

                    // TableB4_1a / case 10
                    var case10 = new
                    {
                        lambda = (double)profile.h / (double)profile.thickness,
                        lambda_r = 0.45 * Math.Sqrt(profile.elastic_modulus_E / (double)profile.yield_stress_Fy),
                    };

                    var be_A_Buckled = be_reduction(case10.lambda, case10.lambda_r, (double)profile.yield_stress_Fy, Fcr, slender_element_type.other);

                    // Each leg's area is its length times the common thickness.
                    var be_A_AngleProfileReductionArea = (be_A_Unbuckled * (double)profile.b * (double)profile.thickness)
                                                        + (be_A_Buckled * (double)profile.h * (double)profile.thickness);
                    return profile.gross_area - be_A_AngleProfileReductionArea;



                // TableB4_1a / case 4
                case "t_beam":
                    // TableB4_1a / case 7
                    var case7_t_beam_flange = new
                    {
                        lambda = (double)profile.b / (double)profile.flange_thickness_tf,
                        lambda_r = 0.56 * Math.Sqrt(profile.elastic_modulus_E / (double)profile.yield_stress_Fy),
                    };
                    var be_T_beam_flange = be_reduction(case7_t_beam_flange.lambda, case7_t_beam_flange.lambda_r, (double)profile.yield_stress_Fy, Fcr, slender_element_type.other);

                    // TableB4_1a / case 11
                    var case11_t_beam_web = new
                    {
                        lambda = (double)profile.h / (double)profile.web_thickness_t_w,
                        lambda_r = 0.75 * Math.Sqrt(profile.elastic_modulus_E / (double)profile.yield_stress_Fy),
                    };

                    var be_T_beam_web = be_reduction(case11_t_beam_web.lambda, case11_t_beam_web.lambda_r, (double)profile.yield_stress_Fy, Fcr, slender_element_type.other);

                    // The flange area leaves out the stem thickness (bf − tw), while the stem area
                    // uses the full depth.
                    var be_T_beam_reduction_for_profile = (be_T_beam_flange * ((double)profile.full_flange_width_bf - (double)profile.web_thickness_t_w) * (double)profile.flange_thickness_tf)
                                                        + (be_T_beam_web * (double)profile.depth * (double)profile.web_thickness_t_w);
                    return profile.gross_area - be_T_beam_reduction_for_profile;


                // TableB4_1a / case 13
                case "rectangular_pipe":
                    var case13 = new
                    {
                        lambda = (double)profile.b / (double)profile.thickness,
                        lambda_r = 1.40 * Math.Sqrt(profile.elastic_modulus_E / (double)profile.yield_stress_Fy),
                    };

                    // Hollow rectangular walls use k = 0.20, and the b and h walls are checked
                    // separately.
                    var be_rect_pipe_2_flanges = be_reduction(case13.lambda, case13.lambda_r, (double)profile.yield_stress_Fy, Fcr, slender_element_type.square_wall);

                    // TableB4_1a / case 13
                    var case13_1 = new
                    {
                        lambda = (double)profile.h / (double)profile.thickness,
                        lambda_r = 1.40 * Math.Sqrt(profile.elastic_modulus_E / (double)profile.yield_stress_Fy),
                    };

                    var be_rect_pipe_2_side_length = be_reduction(case13_1.lambda, case13_1.lambda_r, (double)profile.yield_stress_Fy, Fcr, slender_element_type.square_wall);

                    // Two walls of each width, so each fraction applies twice.
                    var be_rect_pipe_reduction_for_profile = (2 * be_rect_pipe_2_flanges * (double)profile.b * (double)profile.thickness)
                                                            + (2 * be_rect_pipe_2_side_length * (double)profile.h * (double)profile.thickness);

                    return profile.gross_area - be_rect_pipe_reduction_for_profile;


                // TableB4_1a / case 14
                case "round_pipe":
                    // round HSS is different, a quite different formula is used
                    return slenderRoundHSS_EffectiveArea_Ae(profile.elastic_modulus_E, (double)profile.yield_stress_Fy, (double)profile.outer_diameter_D, (double)profile.thickness, (double)profile.gross_area);

                default:
                    // The profile type becomes the exception message.
                    throw new NotSupportedException(profile.type);
            }
        }

        /// <summary>
        /// Chooses the constant k in be_reduction: 0.18, 0.20 or 0.22.
        /// </summary>
        enum slender_element_type
        {
            stiffened,
            square_wall,
            other,
        }
        /// <summary>
        /// Returns the fraction of an element's area to remove, 0 when the element is not slender
        /// at this Fcr.
        /// </summary>
        static double be_reduction(double lambda, double lambda_r, double Fy, double Fcr, slender_element_type type)
        {
            // Raising Fcr toward Fy lowers the threshold: with Fcr = 40 and Fy = 50 an element is
            // slender only when lambda > 1.118·lambda_r.
            if (lambda <= lambda_r * Math.Sqrt(Fy / Fcr)) return 0;

            double k = type switch
            {
                slender_element_type.stiffened => 0.18,
                slender_element_type.square_wall => 0.20,
                slender_element_type.other => 0.22,
            };

            // (1 − √(1 − 4k))/(2k) evaluates to about 1.31, 1.38 and 1.49 for k = 0.18, 0.20 and
            // 0.22; the elastic local buckling stress falls with the square of lambda_r/lambda.
            var F_cr = Math.Pow((1 - Math.Sqrt(1 - 4 * k)) / (2 * k) * lambda_r / lambda, 2) * Fy;
            // For k = 0.22, lambda = 2·lambda_r, Fy = 50 and Fcr = 40: F_cr = (1.485 × 0.5)² × 50
            // ≈ 27.6, the ratio is 0.69, and the fraction is 1 − 0.830 + 0.152 ≈ 0.32.
            return 1 - Math.Sqrt(F_cr / Fcr) + k * (F_cr / Fcr);
        }
        /// <summary>
        /// E/Fy = 630 (E = 29000, Fy = 46) puts the limits at D/t ≈ 69 and 284; D/t = 100 gives
        /// 0.038 × 630/100 + 2/3 ≈ 0.91 of the gross area, and D/t of 284 or more returns null.
        /// </summary>
        static double? slenderRoundHSS_EffectiveArea_Ae(double E, double Fy, double D, double t, double gross_area)
            => D / t <= 0.11 * E / Fy ? gross_area : // shape is enough
                D / t < 0.45 * E / Fy ? gross_area * (0.038 * E / (Fy * (D / t)) + 2 / 3d) :
                null; // section too big and is unsupported

    }  // end class E7_MembersWithSlenderElements
}
