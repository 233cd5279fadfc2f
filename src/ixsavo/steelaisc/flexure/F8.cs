/*
 * Gives flexural strengths for a round hollow wall: the plastic moment, and local buckling chosen
 * by wall class, with null for compact walls.
 */
namespace ixsavo.steelaisc.flexure;

using System;
using ixsavo.steelaisc.slenderness;

static class F8
{
    public static double yielding_Mp(double Fy, double Z) => Fy * Z;

    public static double? localBuckling(flexure_limiting_ratio wall,
        double Fy, double E, double S, double outside_diameter_D,
        double design_wall_thickness_t)
    {
        switch (wall)
        {
            case flexure_limiting_ratio.compact:
                return null;
            case flexure_limiting_ratio.noncompact:
                {
                    // Noncompact walls add 0.021E/(D/t) to Fy: E 29000 and D/t 50 add 12.18, so Fy
                    // 50 gives 62.18 times S.
                    var dt = outside_diameter_D / design_wall_thickness_t;

                    return (0.021 * E / dt + Fy) * S;
                }
            case flexure_limiting_ratio.slender:
                {
                    var dt = outside_diameter_D / design_wall_thickness_t;
                    return 0.33 * E / dt * S;
                };
            default:
                throw new Exception();
        }
    }
}
