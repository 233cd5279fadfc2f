namespace ixsavo.steelaisc.flexure;

using System;
using System.Linq;
using a = ixsavo.model.calculation;
using ixsavo.model.calculation;
using ixsavo.steelaisc.slenderness;
using System.Runtime.CompilerServices;

static class F7 // I Shapes
{
    /// <summary>
    /// Null is returned when Fy or J is missing. Only Mp, Lp and Lr are filled in the returned ltb.
    /// </summary>
    public static a.ltb? F7_4(section_properties a)
    {
        // We can return Mp, Lr, Lp
        if (a.yield_stress_Fy == null || a.torsional_constant_J == null)
        {
            return null;
        }
        var Mp = a.yield_stress_Fy!.Value * a.plastic_modulus_Zx;

        // Both lengths scale with √(J·Ag). Lp is divided by Mp, and Lr is divided by 0.7·Fy·Sx.
        var (Lp, Lr) = LpLr(
            a.elastic_modulus_E,
            a.radius_of_gyration_r_yy,
            a.torsional_constant_J!.Value,
            a.gross_area,
            Mp,
            a.yield_stress_Fy.Value,
            a.elastic_section_modulus_Sx
        );

        var res = new ltb()
        {
            Mp = Mp,
            Lp = Lp,
            Lr = Lr
        };

        return res;
    }

    public static double yielding_Mp(double Fy, double Z) => Fy * Z; // Equation F7-1

    public static double? flangeLocalBuckling(table_b4_1b_result flange, double Mp, double Fy, // F7-3
        double S, double b, double overallDepth, double tf, double tw, double E)
    {
        // Null means this limit state does not apply, not a zero strength.
        switch (flange.ratio)
        {
            case flexure_limiting_ratio.compact:
                return null; // not applicable
            case flexure_limiting_ratio.noncompact:
                // Interpolation between Mp and Fy·S by λ, capped at Mp.
                return Math.Min(Mp - (Mp - Fy * S) *
                    ((flange.lambda - flange.lambda_p) / (flange.lambda_r - flange.lambda_p)), Mp);
            case flexure_limiting_ratio.slender:
                {
                    // The slender equation is mostly exclusive to "I beams"/wide flanges.
                    // This equation can be used by treating width as an unequal rectangular shape,
                    // For which the moment of inertia equation can be modified to compute the elastic modulus.

                    var Sf = elasticModulus_S_IBeam(
                        Math.Min(1.92 * tf * Math.Sqrt(E / Fy) * (1 - (0.38 / (b / tf) * Math.Sqrt(E / Fy))), b),
                        b, tf, overallDepth, 2 * tw); // b1 must be minimum of formula

                    return Fy * Sf;
                }
            default:
                throw new Exception();
        };
    }

    static double elasticModulus_S_IBeam(double b1, double b, double t1, double d, double t)
    {
        // y1 is the distance from the neutral axis to the edge of the narrower flange

        var d2 = d - 2 * t1;

        // A_t2 is the total area of both flanges and the clear web.
        var A_t2 = b * t1 + d2 * t + b1 * t1;

        double y1 = d - 1 / (2 * A_t2) * (t * d * d + t1 * t1 * (b - t) + t1 * (b1 - t) * (2 * d - t1));

        return 1.0 / 3 * (b * Math.Pow(d - y1, 3) + b1 * y1 * y1 * y1 - (b - t) * Math.Pow(d - y1 - t1, 3) - (b1 - t) * Math.Pow(y1 - t1, 3)) / y1;
    }

    static double unequalRectangles_S(double b, double t, double b1, double t1, double d) // Rectangle with unequal "tension/strong" & "compression/weak"
    {
        var A_t2 = b * t + b1 * t1;
        double d1 = (0.5 * b * t * t + b1 * t1 * (d - 0.5 * t1)) / A_t2;
        double y1 = d - d1;

        double y2 = d1 - 0.5 * t;
        double y3 = y1 - 0.5 * t1;

        return (b * t * t * t / 12 + b * t * y2 * y2 + b1 * t1 * t1 * t1 / 12 + b1 * t1 * y3 * y3) / d1;
    }

    /// <summary>
    /// The flag tells whether web local buckling applies. (null, true) means it applies, but no
    /// strength is computed because the flange is slender.
    /// </summary>
    public static (double? Mn, bool hasWebLocalBuckling) webLocalBuckling(table_b4_1b_result web,
        table_b4_1b_result flange, double Mp, double Fy, double E, double S, double h, double b, double tw, double tf)
    {
        switch (web.ratio)
        {
            case flexure_limiting_ratio.compact:
                return (null, false);
            case flexure_limiting_ratio.noncompact:
                // Noncompact web: interpolation between Mp and Fy·S, capped at Mp.
                return (Math.Min(Mp - (Mp - Fy * S) * (
                    (web.lambda - web.lambda_p) / (web.lambda_r - web.lambda_p)
                    ), Mp), true);

            // Condition where we have to use F4:
            // Top flange in compression, and we are within F4 limits
            case flexure_limiting_ratio.slender:
                switch (flange.ratio)
                {
                    // but the flange is compact
                    // or it is non compact... then we can use F4...
                    case flexure_limiting_ratio.compact:
                    case flexure_limiting_ratio.noncompact:
                        {
                            // AISC 9.2 User Note:
                            double a = 2 * h * tw / (b * tf);

                            // The factor is capped at 1. For example, a = 2 and h/tw −
                            // 5.70·√(E/Fy) = 30 give 1 − 2/1800 × 30 = 0.967.
                            return (Math.Min((1 - (a) / (1200 + 300 * (a)) *
                                                (h / tw -
                                                 5.70 *
                                                 Math.Sqrt(E / Fy)))
                                            , 1) * Fy * S, true);
                        }

                    // but if the flange doesn't compute, we can't use F4
                    default:
                        return (null, true);
                }
            default:
                throw new Exception();
        };
    }

    static (double, double) LpLr(double E, double r_y, double J, double Ag, double Mp, double Fy, double Sx)
    {
        // 7.99 and 7.100:
        // Currently, we only consider Rolled shapes or welded shapes
        // limited by the 2012 AISC Table 1.18.7
        double Lp = 0.13 * E * r_y * Math.Sqrt(J * Ag) / Mp; // F7-9

        double Lr = 2 * E * r_y * Math.Sqrt(J * Ag) / (0.7 * Fy * Sx);  // F7-8
        return (Lp, Lr);
    }

    public static double? lateralTorsionalBuckling(double E, double r_y, double J, double Ag, double Mp, double Fy,
        double Sx, double Lb, double Cb, bool loadedAboutMajorAxis, bool isSquare, a.ltb ltb)
    {
        // Not applicable to square sections
        if (loadedAboutMajorAxis == false || isSquare) return null;

        var Lp = ltb.Lp;
        var Lr = ltb.Lr;

        // For Lb ≤ Lp lateral-torsional buckling does not apply, so null is returned rather than
        // Mp.
        if (Lb <= Lp)
        {
            return null; // Not applicable...
        }
        else if (Lp < Lb && Lb <= Lr)
        {
            // Cb can raise this above Mp, so the value is capped.
            return Math.Min(Cb * (Mp - (Mp - 0.7 * Fy * Sx) * (Lb - Lp) / (Lr - Lp)),
                Mp); // F7-2
        }
        else
        {
            // In the elastic range strength falls with Lb/ry, and the result is still capped at
            // Mp.
            return Math.Min(2 * E * Cb * Math.Sqrt(J * Ag) / (Lb / r_y), Mp); // F7-3
        }
    }
}
