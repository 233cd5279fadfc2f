/*
 * Finds the compression-flange local buckling strength of I-shapes whose flanges are noncompact or
 * slender, and folds it into the lateral-torsional buckling record from F2.
 * compressionFlangeLocalBuckling classifies the flange through table_b4_1b_result using the limits
 * 0.38·√(E/Fy) and 1.0·√(E/Fy), then picks the interpolation or the elastic formula. LpMp calls
 * F2.F2_2, then sets Mp to the flange strength and moves Lp to where F2's interpolation line
 * reaches that value. With Mp and Lp moved this way, F2.lateralTorsionalBuckling gives a plateau
 * that respects flange buckling.
 */
using jalrofen.utils;
using ixsavo.model.calculation;
using ixsavo.steelaisc.slenderness;
using System;
using System.Runtime.CompilerServices;

namespace ixsavo.steelaisc.flexure
{
    internal static class F3
    {
        public static double compressionFlangeLocalBuckling(section_properties section)
        {
            table_b4_1b_result flange = new();

            {
                // The null-forgiving reads throw if b, tf or Fy is missing, so callers must supply
                // them.
                flange.lambda = section.b!.Value / section.flange_thickness_tf!.Value;
                flange.lambda_p = 0.38 * Math.Sqrt(section.elastic_modulus_E / section.yield_stress_Fy!.Value);
                flange.lambda_r = 1 * Math.Sqrt(section.elastic_modulus_E / section.yield_stress_Fy!.Value);
            }

            double result;
            table_b4_1b_result flange_2 = flange;
            flexure_limiting_ratio index = flange_2.ratio;
            // A compact flange, or any other ratio, reaches the default case and throws, so this
            // must only be called for noncompact or slender flanges.
            switch (index)
            {
                case flexure_limiting_ratio.noncompact:
                    {
                        result = compressionFlangeLocalBuckling_NonCompactFlanges(section.yield_stress_Fy.Value, section.elastic_section_modulus_Sx, section.plastic_modulus_Zx, flange_2, section.full_flange_width_bf!.Value, section.flange_thickness_tf.Value);
                        break;
                    }

                case flexure_limiting_ratio.slender:
                    {
                        result = nominalFlexuralStrength_ForSlenderFlanges(section.elastic_modulus_E, section.elastic_section_modulus_Sx, section.full_flange_width_bf!.Value, section.flange_thickness_tf.Value, section.h!.Value, section.web_thickness_t_w!.Value);
                        break;
                    }

                default:
                    {
                        throw new SwitchExpressionException(index);
                    }
            }
            return result;
        }

        /// <summary>
        /// Returns the nominal flexural strength based on compression flange local buckling.
        /// See F3-2.
        /// </summary>
        private static double compressionFlangeLocalBuckling_NonCompactFlanges(double steel_yield_stress_Fy, double elastic_section_modulus_Sx, double plastic_modulus_Zx, table_b4_1b_result flange, double full_flange_width_bf, double thickness_of_flange_tf)
        {
            double numerator = steel_yield_stress_Fy * plastic_modulus_Zx;
            double ratio = full_flange_width_bf / (2 * thickness_of_flange_tf);
            // Interpolates from Fy·Zx at lambda_p down to 0.7·Fy·Sx at lambda_r, using bf/(2·tf)
            // as the slenderness. For example, with Fy = 50, Zx = 100 and Sx = 90, the result is
            // 5000 at lambda_p and 3150 at lambda_r.
            return numerator - (numerator - 0.7 * steel_yield_stress_Fy * elastic_section_modulus_Sx) * (ratio - flange.lambda_p) / (flange.lambda_r - flange.lambda_p);
        }

        /// <summary>
        /// Returns the nominal flexural strength based on compression flange local buckling.
        /// See F3-3.
        /// </summary>
        private static double nominalFlexuralStrength_ForSlenderFlanges(double section_modulus_E, double elastic_section_modulus_Sx, double full_flange_width_bf, double thickness_of_flange_tf, double h, double tw)
        {
            double wtf = full_flange_width_bf / (2 * thickness_of_flange_tf);

            // kc = 4/√(h/tw), clamped to the range [0.35, 0.76]. For example, h/tw = 100 gives 0.4
            // unchanged, and h/tw = 16 gives 1.0, which is clamped to 0.76.
            double squareRoot = 4 / Math.Sqrt(h / tw);
            double lessThanSquareRoot = MathUtils.clamp(squareRoot, 0.35, 0.76);
            // Elastic flange buckling: 0.9·E·kc·Sx/λ², where λ = bf/(2·tf).
            return 0.9 * section_modulus_E * lessThanSquareRoot * elastic_section_modulus_Sx / (wtf * wtf);
        }

        public static ltb LpMp(section_properties section)
        {
            ltb ltb_sectionYY = F2.F2_2(section);
            double flangeLocalBucklingMn = compressionFlangeLocalBuckling(section);
            // Solves Mp − (Mp − Mr)·(L − Lp)/(Lr − Lp) = Mn for L. For example, with Lp = 5, Lr =
            // 15, Mp = 100, Mr = 70 and Mn = 85: 5 + 10·15/30 = 10. This needs Mp ≠ Mr.
            double Lp = ltb_sectionYY.Lp + (ltb_sectionYY.Lr - ltb_sectionYY.Lp) * (ltb_sectionYY.Mp - flangeLocalBucklingMn) / (ltb_sectionYY.Mp - ltb_sectionYY.Mr);
            // The with expression keeps Mr and Lr from F2 and replaces only Mp and Lp.
            return ltb_sectionYY with
            {
                Mp = flangeLocalBucklingMn,
                Lp = Lp
            };
        }
    }
}
