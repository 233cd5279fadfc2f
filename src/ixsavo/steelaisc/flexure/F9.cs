/*
 * Computes flexural strengths for tee sections: yielding, lateral-torsional buckling, flange local
 * buckling and stem local buckling. teeStemAxialStress turns the bending flags and orientation
 * into a stem in tension, in compression or both. That result selects the plastic-moment cap and
 * the buckling branch. LTB stores Lp, Lr and Mp in an ltb, and lateralTorsionalBuckling later
 * reads them through LtbArgs together with the unbraced length.
 */
namespace ixsavo.steelaisc.flexure;

using System;
using System.Linq;
using a = ixsavo.model.calculation;
using ixsavo.model.calculation;
using ixsavo.steelaisc.slenderness;

static class F9 // T shapes
{
    static double My(double Fy, double Sx) => Fy * Sx;

    public static double yielding_Mp(double Fy, double Sx, double Zx, axialStressType teeStem) // F9-1
    {
        // Mp here is the yield moment Fy·Sx. A tension stem allows Fy·Zx up to 1.6 times it, and
        // both-stress reduces to min(Fy·Zx, Fy·Sx). Any enum value outside the three arms throws
        // SwitchExpressionException.
        var Mp = My(Fy, Sx);

        var maj = Math.Min(Fy * Zx, 1.6 * Mp);

        return teeStem switch
        {
            axialStressType.both => Math.Min(maj, Mp),
            axialStressType.tension => maj,
            axialStressType.compression => Mp
        };
    }

    public static axialStressType flangeAxialStress(a.section_properties profile) // resulting stress of the flange
    {
        // The tension/compression on the flange is the opposite of the stem,
        // unless we have both.
        // e.g. stem in tension means flange is compression

        var teeStem = teeStemAxialStress(profile);

        return teeStem switch
        {
            axialStressType.tension => axialStressType.compression,
            axialStressType.compression => axialStressType.tension,
            axialStressType.both => axialStressType.both
        };
    }

    public static axialStressType teeStemAxialStress(a.section_properties profile) // resulting stress of the stem
    {
        // Based on the moments, get the stress
        bool hasTensionMoment = (!profile.isUpsideDown && profile.hasNegativeBending) ||
          (profile.isUpsideDown && profile.hasPositiveBending);

        bool hasCompressionMoment = (!profile.isUpsideDown && profile.hasPositiveBending) ||
          (profile.isUpsideDown && profile.hasNegativeBending);

        // Positive bending on an upright tee, or negative bending on an upside-down one, gives a
        // tension stem, and the mirror cases give a compression stem; both flags set, or neither,
        // give both.
        if (hasCompressionMoment && !hasTensionMoment) return axialStressType.tension;
        if (!hasCompressionMoment && hasTensionMoment) return axialStressType.compression;

        return axialStressType.both; // otherwise - tension flange and compression flange cases
    }

    public static a.ltb? LTB(section_properties profile)
    {
        // Get the stress of the stem
        var axialStress = teeStemAxialStress(profile);

        if (profile.yield_stress_Fy == null || profile.torsional_constant_J == null)
        {
            return null;
        }

        // depth is read with .Value and throws when it is missing, even though Fy and J were
        // checked.
        var (Lp, Lr) = F9.LpLr(
            profile.yield_stress_Fy!.Value,
            profile.elastic_modulus_E,
            profile.inertia_Iy,
            profile.torsional_constant_J!.Value,
            profile.elastic_section_modulus_Sx,
            profile.radius_of_gyration_r_yy,
            profile.depth!.Value
        ); // Table 3-2

        var Mp = F9.yielding_Mp(profile.yield_stress_Fy!.Value, profile.elastic_section_modulus_Sx,
            profile.plastic_modulus_Zx, axialStress);

        return new a.ltb()
        {
            Lp = Lp,
            Lr = Lr,
            Mp = Mp
        };
    }

    /// <summary>
    /// Lp depends only on ry and E/Fy, so ry 1, E 29000 and Fy 50 give 1.76 × 24.08 ≈ 42.4; Lr also
    /// grows with the tee depth through its second root.
    /// </summary>
    static (double lp, double lr) LpLr(double Fy, double E, double Iy, double J, double Sx,
        double r_y, double tee_height_d)
    {
        // Tee sections are discussed in suse_7.0 Section 10.1.7 ("LTB of WT/ST/MT ...")

        // Determined F9 LRFD to use suse_7.0 Section 10.1.7
        double Lp = 1.76 * r_y * Math.Sqrt(E / Fy); // F9-4
        double Lr = 1.95 * E / Fy * Math.Sqrt(Iy * J) / Sx *
            Math.Sqrt(2.36 * Fy / E * tee_height_d * Sx / J + 1); // F9-6

        return (Lp, Lr);
    }

    /// <summary>
    /// B sets the sign of the tee term: B + sqrt(1 + B²) is 1.618 for B 0.5 but 0.618 for B −0.5,
    /// so a compression stem gets the smaller moment.
    /// </summary>
    static double elasticBuckling(double B, ref LtbArgs args) =>
        1.95 * args.E / args.Lb * Math.Sqrt(args.Iy * args.J) * (B + Math.Sqrt(1 + B * B)); // F9-14
    static double stemInTension(ref LtbArgs args)
    {
        // This function computes the lateral torsional BUCKLING strength of the
        // web-in-tension case... 

        var Lp = args.o.Lp;
        var Lr = args.o.Lr;
        var Mp = yielding_Mp(args.Fy, args.Sx, args.Zx, args.teeStem);

        // Equation F9-2
        if (args.Lb <= Lp)
        {
            return Mp;
        }
        // Equation F9-3
        if (args.Lb <= Lr)
        {
            // Straight line from Mp at Lp to My at Lr: with Lp 40, Lr 140 and Lb 90 the result
            // lies halfway, Mp − 0.5(Mp − My).
            return Mp - (Mp - args.My) * (args.Lb - Lp) / (Lr - Lp);
        }
        // Equation F9-12
        return elasticBuckling(2.3 * args.tee_height_d / args.Lb * Math.Sqrt(args.Iy / args.J), ref args);
    }
    /// <summary>
    /// No plateau and no Lb ranges: the elastic value with negative B applies at every Lb and is
    /// capped at My.
    /// </summary>
    static double stemInCompression(ref LtbArgs args) =>
        Math.Min(elasticBuckling(-2.3 * args.tee_height_d / args.Lb * Math.Sqrt(args.Iy / args.J), ref args), args.My);

    public static double? lateralTorsionalBuckling(double Fy, double E, double Iy, double J, double Sx, double tee_height_d, ltb o, double Lb, double Zx, axialStressType teeStem)
    {
        LtbArgs args = new LtbArgs()
        {
            E = E,
            Lb = Lb,
            Iy = Iy,
            J = J,
            o = o,
            Fy = Fy,
            Sx = Sx,
            Zx = Zx,
            teeStem = teeStem,
            My = My(Fy, Sx),
            tee_height_d = tee_height_d
        };

        // args is built once and passed by ref to helpers that only read it; the both case takes
        // the lower of the two strengths.
        return args.teeStem switch
        {
            axialStressType.tension => stemInTension(ref args),
            axialStressType.compression => stemInCompression(ref args),
            axialStressType.both => Math.Min(stemInTension(ref args), stemInCompression(ref args)),
            _ => throw new Exception()
        };
    }

    public static double? compressionFlangeLocalBuckling(double Fy, double E, double Sx,
        double Zx, double Sxc, double bf, double tf, axialStressType teeStem,
        table_b4_1b_result flange) // F9-3
    {
        var My = F9.My(Fy, Sx);

        var Mp = yielding_Mp(Fy, Sx, Zx, teeStem);

        switch (flange.ratio)
        {
            case flexure_limiting_ratio.compact:
                return null;
            case flexure_limiting_ratio.noncompact:
                {
                    // lambda is recomputed from bf and tf, while the limits come from flange, so
                    // the two have to describe the same ratio.
                    var lambda = bf / (2 * tf);
                    var l_p = flange.lambda_p;
                    var l_r = flange.lambda_r;

                    // Equation F9-3
                    return Math.Min(Mp - (Mp - 0.7 * Fy * Sxc) * (lambda - l_p) / (l_r - l_p), 1.6 * My);
                }
            // The moment is 0.7E·Sxc over (bf/2tf)², so E 29000 and bf/2tf 20 give 50.75 times
            // Sxc.
            case flexure_limiting_ratio.slender:
                // Equation F9-5
                return 0.7 * E * Sxc / Math.Pow(bf / (2 * tf), 2);
            default:
                throw new Exception();
        };
    }

    public static double localBucklingOfTeeStemsInCompression(double Fy, double E,
        double Sx, double tee_height_d, double web_thickness_tw)
    {
        // This is discussed in the suse_7.0 Chapter 10
        // (Specifically Section 10.1.4 -Stem Element in Compression)
        // Which is a relaxation of AISC 360-16 Appendix B4.1b(d)(4)
        var (d, tw) = (tee_height_d, web_thickness_tw);

        double flexureStress;
        {
            // The limits are 0.84 and 1.52 times sqrt(E/Fy), ≈ 20.2 and 36.6 for E 29000 and Fy
            // 50; d/tw 25 falls between them and gives ≈ 0.895·Fy.
            if (d / tw <= 0.84 * Math.Sqrt(E / Fy))
            {
                flexureStress = Fy;
            }
            else if (d / tw <= 1.52 * Math.Sqrt(E / Fy))
            {
                flexureStress = (1.43 - 0.515 * tee_height_d / web_thickness_tw * Math.Sqrt(Fy / E)) * Fy;
            }
            else
            {
                flexureStress = 1.52 * E / Math.Pow(tee_height_d / web_thickness_tw, 2);
            }
        }
        return flexureStress * Sx;
    }

    /// <summary>
    /// Holds the inputs of one lateral-torsional check: o supplies Lp and Lr from LTB, and My is
    /// set to Fy·Sx before any use.
    /// </summary>
    struct LtbArgs
    {
        public double E;
        public double Lb;
        public double Iy;
        public double J;
        public ltb o;
        public double Fy;
        public double Sx;
        public double Zx;
        public axialStressType teeStem;
        public double My;
        public double tee_height_d;
    }
}
