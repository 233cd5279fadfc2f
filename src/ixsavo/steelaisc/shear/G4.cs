/*
 * Shear strength of rectangular HSS and rectangular solids, using Cv2 at kv = 5. For a solid, h
 * and t_w come from depth and b; for other types they come from h and web thickness. A
 * rectangular_pipe counts two webs, so its shear area is 2·h·t_w.
 */
using ixsavo.model.calculation;

namespace ixsavo.steelaisc.shear
{
    static class G4
    {
        public static double? Vn(section_properties profile)
        {
            if (false == profile.yield_stress_Fy.HasValue) return null;
            var Fy = profile.yield_stress_Fy.Value;
            var E = profile.elastic_modulus_E;
            var h = profile.type == "rectangular_solid" ? profile.depth!.Value : profile.h!.Value;
            var t_w = profile.type == "rectangular_solid" ? profile.b!.Value : profile.web_thickness_t_w!.Value;
            var Aw = profile.type == "rectangular_pipe"
                ? (2 * h) * t_w
                : h * t_w;
            var Cv2 = G2.Cv2(Fy, E, (h/t_w), 5.0 );
            return 0.6 * Fy * Aw * Cv2;
        }
    }
}
