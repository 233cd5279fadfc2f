namespace ixsavo.steelaisc.compression;

using System;

/// <summary>
///     Flexural buckling of members without slender elements
/// </summary>
static class E3
{
    // Given F_y, E and the effective slenderness ratio...
    public static double F_cr(double F_y, double E, double L_c_over_r)
    {
        // A zero L_c_over_r makes F_e infinite, so F_y/F_e is 0 and the result is F_y.
        double F_e = Math.PI * Math.PI * E / Math.Pow(L_c_over_r, 2);

        return F_y / F_e <= 2.25
            ? Math.Pow(0.658, F_y / F_e) * F_y
            : 0.877 * F_e;
    }
}
