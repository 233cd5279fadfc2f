/*
 * Shear strength of an angle leg or tee stem of width b and thickness t, using G2.Cv2 with b/t as
 * slenderness and kv fixed at 1.2. The result is 0.6·Fy·b·t·Cv2, not the coefficient alone.
 */
using jalrofen.util.collections;
using ixsavo.model.calculation;
using ixsavo.model.strength;

namespace ixsavo.steelaisc.shear
{
    static class G3
    {
        public static double angle_and_tees_Cv2(double Fy,
                                                double E,
                                                double width_of_leg_resisting_shear_b,
                                                double thickness_of_leg_t)
        {
            var cv2 = G2.Cv2( Fy, E, width_of_leg_resisting_shear_b/thickness_of_leg_t, 1.2 );
            return 0.6 * Fy * width_of_leg_resisting_shear_b * thickness_of_leg_t * cv2;
        }
    }
}
