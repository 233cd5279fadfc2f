/*
 * Entry point for shear: identifyCase maps a profile's type and loading axis to one of the G2 to
 * G6 calculations, and nominalShearStrength dispatches to it and wraps the number in a
 * shear_strength. Unmatched types, z shapes and a missing yield stress give a strength_result with
 * no value. shearOmega picks the safety factor separately from the strength.
 */
using System;
using ixsavo.model.calculation;
using ixsavo.model.strength;

namespace ixsavo.steelaisc.shear
{
    static class Shear
    {
        /// <summary>
        /// i_beam and channels go to G2 on the major axis and to G6 on the minor axis. t_beam goes
        /// to G3 on the major axis and to G6 on the minor axis. Angles, pipes and solids ignore the
        /// axis. Every z and lipped_z shape, and any unlisted type, gives null.
        /// </summary>
        static shear_cases? identifyCase(section_properties profile) => profile.type switch
        {
            "i_beam" when
                profile.loadedAboutMajorAxis => shear_cases.G2,
            "c_channel" when
                profile.loadedAboutMajorAxis => shear_cases.G2,
            "lipped_c_channel" when
                profile.loadedAboutMajorAxis => shear_cases.G2,

            "t_beam" when
                profile.loadedAboutMajorAxis => shear_cases.G3_angles_and_tees,
            "angle"              => shear_cases.G3_angles_and_tees,
            "lipped_angle"       => shear_cases.G3_angles_and_tees,

            "i_beam" when false == profile.loadedAboutMajorAxis => shear_cases.G6_double_and_singly_symmetric_minor_axis,
            "t_beam" when false == profile.loadedAboutMajorAxis => shear_cases.G6_double_and_singly_symmetric_minor_axis,
            "c_channel" when false == profile.loadedAboutMajorAxis => shear_cases.G6_double_and_singly_symmetric_minor_axis,
            "lipped_c_channel" when false == profile.loadedAboutMajorAxis => shear_cases.G6_double_and_singly_symmetric_minor_axis,

            "rectangular_pipe"  => shear_cases.G4_rect_hss_and_doubly_and_singly_symmetric,
            "round_pipe"        => shear_cases.G5_round_hss,
            "rectangular_solid" => shear_cases.G4_rect_hss_and_doubly_and_singly_symmetric,

            "lipped_z" when true == profile.loadedAboutMajorAxis => null,
            "z"                  => null,

            _                   => null
        };

        /// <summary>
        /// Gives 1.5 only for a major-axis i_beam whose h/t_w is at or below 2.24·√(E/Fy), the same
        /// test G2 uses for Cv2 = 1. A null profile or any missing Fy, h or web thickness gives
        /// 1.67. Example: E = 29000 and Fy = 50 put the limit near 53.9, so h/t_w = 50 gives 1.5.
        /// </summary>
        public static double shearOmega(section_properties? profile) => (
            profile?.type == "i_beam" && profile.loadedAboutMajorAxis && profile.yield_stress_Fy is {} fy
            && profile.h is {} h
            && profile.web_thickness_t_w is {} tw
            && h/tw <= 2.24 * Math.Sqrt(profile.elastic_modulus_E / fy)
        ) ? 1.5 : 1.67;

        /// <summary>
        /// Lv reaches only the round HSS case, and the stiffener distance reaches only G2. Only G2
        /// fills the two sub-results. The angle and tee case passes h as the leg width and web
        /// thickness as the leg thickness.
        /// </summary>
        public static shear_strength nominalShearStrength(
            section_properties profile,
            double? Lv,
            double? stiffener_clear_distance_a) => (identifyCase(profile)) switch
        {
            shear_cases.G2 =>
                G2.nominalShearStrength(profile, stiffener_clear_distance_a),
            shear_cases.G3_angles_and_tees =>
                profile.yield_stress_Fy is { } fy
                    ? new shear_strength {
                        shear = new strength_result { value = G3.angle_and_tees_Cv2(fy, profile.elastic_modulus_E, profile.h!.Value, profile.web_thickness_t_w!.Value) }
                    }
                    : new shear_strength {
                        shear = new strength_result {  }
                    },
            shear_cases.G4_rect_hss_and_doubly_and_singly_symmetric                           =>
                new shear_strength {
                    shear = new strength_result { value = G4.Vn(profile) }
                },
            shear_cases.G5_round_hss                                                          =>
                profile.yield_stress_Fy is { } fy
                    ? new shear_strength {
                        shear = new strength_result { value = G5.round_hss_nominalShearStrength_Vn(fy, profile.elastic_modulus_E, profile.gross_area, profile.outer_diameter_D!.Value, profile.thickness!.Value, Lv) }
                    }
                    : new shear_strength {
                        shear = new strength_result {  }
                    },
            shear_cases.G6_double_and_singly_symmetric_minor_axis                             =>
                new shear_strength {
                    shear = new strength_result { value = G6.nominalShearStrength_Vn(profile) }
                },
            _ =>
                new shear_strength {
                    shear = new strength_result {  }
                }
        };
    }
}
