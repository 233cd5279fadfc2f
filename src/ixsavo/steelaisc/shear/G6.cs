/*
 * Minor-axis shear strength of I, tee and channel shapes, taking the flanges as the plates that
 * resist shear. Slenderness is flange width over thickness, Cv2 uses kv = 1.2, and Vn =
 * 0.6·Fy·bf·d·Cv.
 */
using ixsavo.model.calculation;

namespace ixsavo.steelaisc.shear
{
    static class G6
    {
        public static double? nominalShearStrength_Vn(section_properties profile)
        {
            if (false == profile.yield_stress_Fy.HasValue) return null;
            var Fy = profile.yield_stress_Fy.Value;
            var E = profile.elastic_modulus_E;

            // i_beam and t_beam divide bf by 2·tf, while channels use bf/tf. For example, bf = 8
            // and tf = 0.5 give 8 for an i_beam and 16 for a c_channel.
            var h_over_tw = profile.type switch
            {
                "i_beam"           => profile.full_flange_width_bf!.Value / (2.00 * profile.flange_thickness_tf!.Value),
                "t_beam"           => profile.full_flange_width_bf!.Value / (2.00 * profile.flange_thickness_tf!.Value),
                "c_channel"        => profile.full_flange_width_bf!.Value / profile.flange_thickness_tf!.Value,
                "lipped_c_channel" => profile.full_flange_width_bf!.Value / profile.flange_thickness_tf!.Value
            };

            var Cv = G2.Cv2(Fy, E, h_over_tw, 1.2);

            // For i_beam and channels, d is the sum of the Item2 values of both flange pairs, so
            // flange_1 and flange_2 must be set. For t_beam, d is the single flange thickness.
            var d = profile.type switch
            {
                "i_beam" => profile.flange_1.Value.Item2 + profile.flange_2.Value.Item2,
                "t_beam" => profile.flange_thickness_tf!.Value,
                "c_channel" => profile.flange_1.Value.Item2 + profile.flange_2.Value.Item2,
                "lipped_c_channel" => profile.flange_1.Value.Item2 + profile.flange_2.Value.Item2
            };

            var Vn = (0.6 * Fy) * profile.full_flange_width_bf.Value * d * Cv;

            return Vn;
        }
    }
}
