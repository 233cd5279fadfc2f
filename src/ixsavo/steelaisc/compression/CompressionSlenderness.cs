/*
 * Classifies a section for axial compression as slender or nonslender from width-to-thickness
 * ratios, so that Compression can choose its strength path. evaluate switches on the type string
 * and builds one or two width_thickness_ratio values. Each pairs a ratio lambda with a limit
 * lambda_r scaled from E/Fy and reports its own slenderness. A section is nonslender only when
 * every criterion for its type is. Null comes back when there is no yield stress or the type is
 * not listed.
 */
namespace ixsavo.steelaisc.compression;

using System;
using ixsavo.model.strength;
using ixsavo.model.calculation;

static class CompressionSlenderness
{
    public static slenderness? evaluate(section_properties profile)
    {
        // Criteria are based on Table B4.1a
        // Of those that are handled (wide flange/H, angle, C, T, rectangular pipe, round pipe)
        // For rectangular/round solid, there is no slenderness (no thickness)

        if (profile.yield_stress_Fy == null) return null;

        // Dimensions are read with .Value, so a listed type that lacks its b, h, thickness or
        // flange or web thickness throws instead of returning null.
        switch (profile.type)
        {
            case "i_beam":
            case "c_channel":
            case "lipped_c_channel":
            {
                // Case 1
                var criterion_1 = new width_thickness_ratio()
                {
                    lambda = profile.b!.Value / profile.flange_thickness_tf!.Value,
                    lambda_r = 0.56 * Math.Sqrt(profile.elastic_modulus_E /
                        profile.yield_stress_Fy!.Value)
                };

                // Case 2
                var criterion_2 = new width_thickness_ratio()
                {
                    lambda = profile.h!.Value / profile.web_thickness_t_w!.Value,
                    lambda_r = 1.49 * Math.Sqrt(profile.elastic_modulus_E /
                        profile.yield_stress_Fy!.Value)
                };

                if (criterion_1.slenderness == slenderness.nonslender &&
                    criterion_2.slenderness == slenderness.nonslender)
                {
                    return slenderness.nonslender;
                }
                else
                {
                    return slenderness.slender;
                }
            }
            case "angle":
            // Both legs, b and h over the single thickness, are checked against the same limit, ≈
            // 10.8 for E 29000 and Fy 50.
            case "lipped_angle":
            {
                // The only criterion for angles is the ratio of leg size to thickness
                var criterion_1 = new width_thickness_ratio()
                {
                    lambda = profile.b!.Value / profile.thickness!.Value,
                    lambda_r = 0.45 * Math.Sqrt(profile.elastic_modulus_E /
                        profile.yield_stress_Fy!.Value)
                };

                var criterion_1_b = new width_thickness_ratio()
                {
                    lambda = profile.h!.Value / profile.thickness!.Value,
                    lambda_r = 0.45 * Math.Sqrt(profile.elastic_modulus_E /
                        profile.yield_stress_Fy!.Value)
                };

                if (criterion_1.slenderness == slenderness.nonslender &&
                    criterion_1_b.slenderness == slenderness.nonslender)
                {
                    return slenderness.nonslender;
                }
                else
                {
                    return slenderness.slender;
                }
            }
            // Same flange limit as the I-beam case, but the stem limit uses 0.75 instead of 1.49,
            // ≈ 18.1 for E 29000 and Fy 50.
            case "t_beam":
            {
                // Case 1
                var criterion_1 = new width_thickness_ratio()
                {
                    lambda = profile.b!.Value / profile.flange_thickness_tf!.Value,
                    lambda_r = 0.56 * Math.Sqrt(profile.elastic_modulus_E /
                        profile.yield_stress_Fy!.Value)
                };

                // Case 2
                var criterion_2 = new width_thickness_ratio()
                {
                    lambda = profile.h!.Value / profile.web_thickness_t_w!.Value,
                    lambda_r = 0.75 * Math.Sqrt(profile.elastic_modulus_E /
                        profile.yield_stress_Fy!.Value)
                };

                if (criterion_1.slenderness == slenderness.nonslender &&
                    criterion_2.slenderness == slenderness.nonslender)
                {
                    return slenderness.nonslender;
                }
                else
                {
                    return slenderness.slender;
                }
            }
            // Both walls share one thickness and the limit 1.40·sqrt(E/Fy), ≈ 33.7 for E 29000 and
            // Fy 50.
            case "rectangular_pipe":
            {
                // Case 1
                var criterion_1 = new width_thickness_ratio()
                {
                    lambda = profile.b!.Value / profile.thickness!.Value,
                    lambda_r = 1.40 * Math.Sqrt(profile.elastic_modulus_E /
                        profile.yield_stress_Fy!.Value)
                };

                // Case 2
                var criterion_2 = new width_thickness_ratio()
                {
                    lambda = profile.h!.Value / profile.thickness!.Value,
                    lambda_r = 1.40 * Math.Sqrt(profile.elastic_modulus_E /
                        profile.yield_stress_Fy!.Value)
                };

                if (criterion_1.slenderness == slenderness.nonslender &&
                    criterion_2.slenderness == slenderness.nonslender)
                {
                    return slenderness.nonslender;
                }
                else
                {
                    return slenderness.slender;
                }
            }
            // This limit is linear in E/Fy with no square root: E 29000 and Fy 50 give 0.11 × 580
            // = 63.8 for D/t, and the single criterion decides the result directly.
            case "round_pipe":
            {
                // Case 1
                var criterion_1 = new width_thickness_ratio()
                {
                    lambda = profile.outer_diameter_D!.Value / profile.thickness!.Value,
                    lambda_r = 0.11 * profile.elastic_modulus_E / profile.yield_stress_Fy!.Value
                };

                return criterion_1.slenderness;
            }
            case "rectangular_solid":
            // Solid shapes have no thin element to check, so they are nonslender whenever Fy is
            // present.
            case "round_solid":
                return slenderness.nonslender;
            // Any other type string, including a difference in case, gets null, which makes
            // Compression.eval return null.
            default: return null;
        };
    }
}
