/*
 * Computes the lateral-torsional buckling limits and nominal moment for I-shapes and channels.
 * F2_2 reads section properties and returns an ltb record: Lp from r_y, Lr from r_ts and the
 * J·c/(Sx·h0) term, Mp = Fy·Zx and Mr = 0.7·Fy·Sx. lateralTorsionalBuckling takes that record with
 * an unbraced length and a Cb factor, then picks the plastic, the linear or the elastic branch.
 * The elastic branch recomputes r_ts and J·c/(Sx·h0) through the same helper as F2_2. Null is
 * returned whenever a needed optional property is missing.
 */
using ixsavo.model.calculation;
using ixsavo.steelaisc.slenderness;
using System;
using System.Runtime.CompilerServices;

namespace ixsavo.steelaisc.flexure
{
    internal static class F2
    {
        /// <summary>
        /// Lp = 1.76·r_y·√(E/Fy); for example, with r_y = 2 and E/Fy = 29000/50 = 580, √580 ≈
        /// 24.08, so Lp ≈ 84.8 in the units of r_y.
        /// </summary>
        internal static double lp(double radius_of_gyration_r_y, double steel_elastic_modulus_E, double steel_yield_stress_Fy)
        {
            return 1.76 * radius_of_gyration_r_y * Math.Sqrt(steel_elastic_modulus_E / steel_yield_stress_Fy);
        }

        /// <summary>
        /// The section type sets c: for "c_channel", c = h0/2·√(Iy/Cw), and for "i_beam", c = 1.
        /// Any other type string throws. The result is J·c/(Sx·h0).
        /// </summary>
        internal static double _JcSxh0(string type, double torsional_constant_J, double distance_between_flange_centroids_h0, double inertia_Iy, double warping_constant_C_w, double elastic_section_modulus_Sx)
        {
            double basic = 0;
            switch (type)
            {
                case "c_channel":
                    basic = distance_between_flange_centroids_h0 / 2 * Math.Sqrt(inertia_Iy / warping_constant_C_w);
                    break;

                case "i_beam":
                    basic = 1;
                    break;

                default:
                    throw new Exception();
            }
            double JcSxh0;
            JcSxh0 = torsional_constant_J * basic / (elastic_section_modulus_Sx * distance_between_flange_centroids_h0);
            return JcSxh0;
        }

        internal static double _r_ts(double inertia_Iy, double warping_constant_C_w, double elastic_section_modulus_Sx)
        {
            double r_ts;
            // This gives r_ts² = √(Iy·Cw)/Sx, so Cw must be the same kind of quantity that F2_2
            // passes in.
            r_ts = Math.Sqrt(Math.Sqrt(inertia_Iy * warping_constant_C_w) / elastic_section_modulus_Sx);
            return r_ts;
        }

        internal static double lr(double steel_elastic_modulus_E, double steel_yield_stress_Fy, double r_ts, double JcSxh0)
        {
            // Lr is the length at which elastic buckling reaches a stress of 0.7·Fy, which matches
            // Mr in F2_2.
            return 1.95 * r_ts * (steel_elastic_modulus_E / (0.7 * steel_yield_stress_Fy)) * Math.Sqrt(JcSxh0 + Math.Sqrt(JcSxh0 * JcSxh0 + 6.76 * Math.Pow(0.7 * steel_yield_stress_Fy / steel_elastic_modulus_E, 2)));
        }

        public static ltb? F2_2(section_properties section)
        {
            // h0 is checked here and again in r_ts_JcSxh0. Fy must be present because Mp and Mr
            // both need it.
            if (!section.yield_stress_Fy.HasValue || !section.distance_between_flange_centroids_h0.HasValue) { return null; }
            double Fy = section.yield_stress_Fy.Value;
            double Lp;
            Lp = lp(section.radius_of_gyration_r_yy, section.elastic_modulus_E, Fy);
            var rtsAndJ = r_ts_JcSxh0(section);
            if (!rtsAndJ.HasValue) { return null; }
            var (r_ts, JcSxh0) = rtsAndJ.Value;
            double Lr;
            Lr = lr(section.elastic_modulus_E, Fy, r_ts, JcSxh0);
            double Mp;
            Mp = Fy * section.plastic_modulus_Zx;
            double Mr;
            // Mr is the moment at Lr, and the middle branch of lateralTorsionalBuckling
            // interpolates toward it.
            Mr = 0.7 * section.yield_stress_Fy.Value * section.elastic_section_modulus_Sx;
            return new ltb
            {
                Mp = Mp,
                Mr = Mr,
                Lp = Lp,
                Lr = Lr
            };
        }

        /// <summary>
        /// Returns r_ts and JcSxh.
        /// </summary>
        private static (double r_ts, double JcSxh)? r_ts_JcSxh0(section_properties section)
        {
            // On a nullable tuple, default is null, so callers see HasValue as false when Cw, h0
            // or J is missing.
            if (!section.warping_constant_C_w.HasValue || !section.distance_between_flange_centroids_h0.HasValue || !section.torsional_constant_J.HasValue)
            {
                return default;
            }
            double r_ts;
            r_ts = _r_ts(section.inertia_Iy, section.warping_constant_C_w.Value, section.elastic_section_modulus_Sx);
            double JcSxh0;
            JcSxh0 = _JcSxh0((section.type), section.torsional_constant_J.Value, section.distance_between_flange_centroids_h0.Value, section.inertia_Iy, section.warping_constant_C_w.Value, section.elastic_section_modulus_Sx);
            return (r_ts, JcSxh0);
        }

        /// <summary>
        /// lm usually comes from F2_2 or from F3.LpMp. Lb is compared directly with lm.Lp and
        /// lm.Lr, so it must be in the same length units.
        /// </summary>
        public static double? lateralTorsionalBuckling(section_properties section, ltb lm, double Lb, double modification_factor_C_b)
        {
            double lambda = Lb;
            double Lp = lm.Lp;
            double Lr = lm.Lr;
            double Mp = lm.Mp;
            if (lambda <= Lp)
            {
                return Mp;
            }
            else if (lambda <= Lr)
            {
                double Mn;
                double reduction = 0.7;
                double? Fy = section.yield_stress_Fy;
                // Straight-line interpolation from Cb·Mp at Lp to Cb·0.7·Fy·Sx at Lr. For example,
                // with Mp = 100, 0.7·Fy·Sx = 70, Lp = 5, Lr = 15, Lb = 10 and Cb = 1: 100 − 30·0.5
                // = 85. The cap below stops Cb > 1 from exceeding Mp. This line needs
                // yield_stress_Fy to have a value.
                Mn = modification_factor_C_b * (Mp - (Mp - reduction * (Fy).Value * section.elastic_section_modulus_Sx) * ((lambda - Lp) / (Lr - Lp)));
                return Math.Min(Mn, Mp);
            }
            else
            {
                // Only this branch needs r_ts and J·c/(Sx·h0), so they are computed again here. It
                // returns null if the section lacks Cw, h0 or J.
                var rtsAndJ = r_ts_JcSxh0(section);
                if (!rtsAndJ.HasValue) { return null; }
                var (r_ts, JcSxh0) = rtsAndJ.Value;
                double lambda_ratio = Math.Pow(lambda / r_ts, 2);
                double Mn;
                // Fcr·Sx with Fcr = Cb·π²·E/(Lb/r_ts)² · √(1 + 0.078·(J·c/(Sx·h0))·(Lb/r_ts)²).
                // lambda_ratio holds (Lb/r_ts)².
                Mn = modification_factor_C_b * Math.PI * Math.PI * section.elastic_modulus_E / lambda_ratio * Math.Sqrt(1 + 0.078 * JcSxh0 * lambda_ratio) * section.elastic_section_modulus_Sx;
                return Math.Min(Mn, Mp);
            }
        }
    }
}
