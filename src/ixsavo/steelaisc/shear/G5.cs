/*
 * Round HSS shear strength: the larger of the length-dependent 1.6·E term (used only when Lv is
 * given) and the 0.78·E term, passed through MathUtils.clamp with bounds 0 and 0.6·Fy, then
 * multiplied by half the gross area.
 */
using System;
using System.Linq;
using jalrofen.utils;


namespace ixsavo.steelaisc.shear
{
    static class G5
    {
        public static double round_hss_nominalShearStrength_Vn(
                double Fy, double E, double Ag, double outside_diameter_D, double design_wall_thickness_t, double? Lv) {
            double? _1_6_E_stuff = Lv is {} l
                ? 1.6 * E / (Math.Sqrt(l / outside_diameter_D) * Math.Pow(outside_diameter_D / design_wall_thickness_t, 1.25))
                : null;
            var _0_78_E_stuff = 0.78 * E / Math.Pow(outside_diameter_D / design_wall_thickness_t, 1.5);
            var _0_6_Fy = 0.6 * Fy;
            var actual_shear_factor = Math.Max(_1_6_E_stuff ?? 0.0, _0_78_E_stuff);

            // Example with D/t = 40, E = 29000, Fy = 50: 0.78·29000/253 ≈ 89.4 exceeds 0.6·Fy =
            // 30, so the result is 30·Ag/2.
            var Cv = MathUtils.clamp(actual_shear_factor, 0.0, _0_6_Fy);

            return Cv * Ag / 2.0;
        }
    }
}
