/*
 * Computes nominal web shear strength two ways: without tension field action, and for an interior
 * stiffened panel with it. It reports both values plus a combined one. Both paths share kv, which
 * is set by the stiffener clear distance a relative to h, and the web coefficient Cv2, which G3,
 * G4 and G6 also call. suggestedStiffenerSpacing works the same relations backwards.
 */
using System;
using jalrofen.util.collections;
using ixsavo.model.calculation;
using ixsavo.model.strength;

namespace ixsavo.steelaisc.shear
{
    static class G2
    {
        public static shear_strength nominalShearStrength(
                section_properties profile,
                double? stiffener_clear_distance_a) {

            double? a = websWithoutTensionFieldAction_nominalShearStrength_Vm(profile, stiffener_clear_distance_a);
            double? b = interiorWebPanelsWithFieldAction_nominalShearStrength_Vm(profile, stiffener_clear_distance_a);
            // Either candidate can be null: b is also null when a/h is above 3, or when the web is
            // slender and no a is given. flatMap().max() combines the two into the reported shear.
            double? shearStrength = new double?[] {a, b}.flatMap().max();
            return new shear_strength {
                shear = new strength_result { value = shearStrength },
                websWithoutTensionFieldAction = new strength_result { value = a },
                interiorWebPanelsWithFieldAction = new strength_result { value = b }
            };
        }

        private static double? websWithoutTensionFieldAction_nominalShearStrength_Vm(
                section_properties profile,
                double? stiffener_clear_distance_a) {
            
            // Without Fy there is no strength; h, web thickness and depth must be set or .Value
            // throws.
            if (false == profile.yield_stress_Fy.HasValue) return null;

            var type = profile.type;
            var Fy = profile.yield_stress_Fy.Value;
            var E = profile.elastic_modulus_E;
            var kv = G2.kv(stiffener_clear_distance_a, profile.h!.Value);
            var h_over_t_w = profile.h!.Value / profile.web_thickness_t_w!.Value;
            double Cv2;
            // For i_beam, h/t_w at or below 2.24·√(E/Fy) gives Cv2 = 1 without using kv; with E =
            // 29000 and Fy = 50 that limit is about 53.9.
            if (type == "i_beam"
                && h_over_t_w <= 2.24 * Math.Sqrt(E / Fy))
            {
                Cv2 = 1.0;
            }
            else if (h_over_t_w < 1.10 * Math.Sqrt(kv * E / Fy))
            {
                Cv2 = 1.0;
            }
            else
            {
                // Beyond the 1.10 limit only this ratio form is used; the 1.37 elastic branch of
                // Cv2() is not applied here.
                Cv2 = 1.10 * Math.Sqrt(kv * E / Fy) / h_over_t_w;
            }
            // The shear area uses the full depth d, while slenderness uses the clear height h.
            double Aw = profile.depth!.Value * profile.web_thickness_t_w!.Value;
            return 0.6 * Fy * Aw * Cv2;
        }

        /// <summary>
        /// Returns the spacing a at which h/t_w equals 1.10·√(kv·E/Fy): with kv = 5 + 5/(a/h)²,
        /// this gives (a/h)² = 5/((h/t_w/1.1)²·Fy/E − 5). Example: h/t_w = 90, Fy = 50, E = 29000
        /// gives 11.54 − 5 = 6.54, so val ≈ 0.764 and a ≈ 0.874·h.
        /// </summary>
        public static double? suggestedStiffenerSpacing(section_properties profile)
        {
            if (false == stiffenersApplicableToShapeType(profile)
                || false == profile.yield_stress_Fy.HasValue) return null;
            
            var Fy = profile.yield_stress_Fy.Value;
            var E = profile.elastic_modulus_E;
            var h_over_t_w = profile.h!.Value / profile.web_thickness_t_w!.Value;
            var val = 5.0 / ((Math.Pow(h_over_t_w / 1.1, 2) * (Fy / E)) - 5.0);
            // A negative val means the web would need kv below 5, which no finite spacing gives.
            if (val < 0) return null;
            return profile.h!.Value * Math.Sqrt(val);
        }

        /// <summary>
        /// True only for major-axis i_beam, c_channel and lipped_c_channel; every other type gives
        /// false.
        /// </summary>
        private static bool stiffenersApplicableToShapeType(section_properties profile)
        {
            return profile.loadedAboutMajorAxis
                   && profile.type switch
                   {
                       "i_beam"              => true,
                       "c_channel"           => true,
                       "lipped_c_channel"    => true,
                       "z"                   => false,
                       "angle"               => false,
                       "lipped_angle"        => false,
                       "rectangular_pipe"    => false,
                       "round_pipe"          => false,
                       "rectangular_solid"   => false,
                       "tee"                 => false,
                       "composite_deck"      => false,
                       "continuous_slab"     => false,
                       "wind_building"       => false,
                       "y_gravity_building"  => false,
                       _                     => false
                   };
        }

        private static double? interiorWebPanelsWithFieldAction_nominalShearStrength_Vm(
                section_properties profile,
                double? stiffener_clear_distance_a) {

            if (false == profile.yield_stress_Fy.HasValue) return null;

            var Fy = profile.yield_stress_Fy.Value;
            var E = profile.elastic_modulus_E;
            var t_w = profile.web_thickness_t_w!.Value;
            var h = profile.h!.Value;
            var d = profile.depth!.Value;
            var W = d * profile.web_thickness_t_w!.Value;
            var h_over_tw = h / t_w;
            if (stiffener_clear_distance_a is { } x && (x / h) > 3) return null;

            var kv = G2.kv(stiffener_clear_distance_a, h);
            var first  = kv * E / Fy;
            // A stocky web reaches 0.6·Fy·W without buckling, so a is not needed on this path.
            if (h_over_tw <= 1.10 * Math.Sqrt(first))
            {
                return 0.6 * Fy * W;
            }
            else
            {
                var Cv2 = G2.Cv2(Fy, E, h/t_w, kv);
                if (stiffener_clear_distance_a == null) return null;
                var a = stiffener_clear_distance_a.Value / h;
                var h_2_over_t_2 = profile.flange_1!.Value;
                var h_3_over_t_3 = profile.flange_2!.Value;
                var Af2 = h_2_over_t_2.Item1 * h_2_over_t_2.Item2;
                var Af3 = h_3_over_t_3.Item1 * h_3_over_t_3.Item2;
                // Example with Cv2 = 0.874 and a = 1.5: √3.25 ≈ 1.803, so this branch gives 0.874
                // + 0.126/(1.15·1.803) ≈ 0.935. The other branch adds a inside the denominator,
                // giving 0.874 + 0.126/(1.15·3.303) ≈ 0.907.
                if (2*W/(Af2 + Af3) <= 2.50
                    && h/h_2_over_t_2.Item1 <= 6.0
                    && h/h_3_over_t_3.Item1 <= 6.0)
                {
                    return 0.6 * Fy * W * (Cv2 + (1-Cv2)/(1.15 * Math.Sqrt(1+a*a)));
                }
                else {
                    return 0.6 * Fy * W * (Cv2 + (1-Cv2)/(1.15 * (a + Math.Sqrt(1+a*a))));
                }
            }
        }

        /// <summary>
        /// Three regimes of h/t_w against √(kv·E/Fy): 1.0 up to 1.10 times it, then 1.10·√/ratio up
        /// to 1.37 times it, then 1.51·kv·E/(Fy·ratio²). Example: kv = 5.34, E = 29000, Fy = 50
        /// puts the limits at 61.2 and 76.2, so h/t_w = 70 gives 0.874 and h/t_w = 90 gives about
        /// 0.577.
        /// </summary>
        public static double Cv2(double Fy,
                                 double E,
                                 double h_over_tw,
                                 double _kv)
        {
            var first = _kv * E / Fy;
            if (h_over_tw <= 1.10 * Math.Sqrt(first))
            {
                return 1.0;
            }
            else if (h_over_tw <= 1.37 * Math.Sqrt(first))
            {
                return 1.10 * Math.Sqrt(first) / h_over_tw;
            }
            else {
                return 1.51*first/Math.Pow(h_over_tw, 2.0);
            }
        }

        /// <summary>
        /// Returns 5.34 when there is no spacing or a/h is above 3, otherwise 5 + 5/(a/h)². For
        /// example, a = 1.5·h gives 5 + 5/2.25 ≈ 7.22.
        /// </summary>
        private static double kv(double? stiffener_clear_distance_a,
                                 double clear_flange_distance_minus_fillet_h){
            if (stiffener_clear_distance_a == null)
            {
                return 5.34;
            }
            var first = stiffener_clear_distance_a.Value/clear_flange_distance_minus_fillet_h;
            if (first > 3) return 5.34;
            return 5.0 + (5.0/(first*first));
        }
    }
}
