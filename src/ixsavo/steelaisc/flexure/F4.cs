/*
 * Computes a web plastification factor for I-shaped members bent about the major axis. The factor
 * is 1 when Iyc/Iy ≤ 0.23. Otherwise it is Fy·Zx/Myc when hc/tw is at or below lambda_p, and it
 * falls linearly toward 1 at lambda_r. The limits come from a local function when section.module
 * is false, or from fixed 3.76 and 5.7 multiples of √(E/Fy) when it is true.
 */
using ixsavo.steelaisc.slenderness;
using System;

namespace ixsavo.steelaisc.flexure
{
    internal static class F4
    {
        /// <summary>
        /// See F4-2.
        /// </summary>
        /// <remarks>
        /// this function does not really return 'R_pc'.
        /// </remarks>
        private static double webPlastificationFactor_R_pc(
            (string type, bool module) section,
            double Iy, double Iyc, double twiceCentroidToCompressionFlange_hc,
            double tw, double M_yc,
            double E, double Fy, double Zx, double Sx,
            double h_c, double h_p, double h)
        {
            // lambda_p is the smaller of 5.7·√(E/Fy) and (hc/hp)·√(E/Fy)/(0.54·Zx/Sx − 0.09)², and
            // lambda_r is 5.7·√(E/Fy).
            table_b4_1b_result table_b4_case_16()
            {
                var lambda_p1 = 5.7 * Math.Sqrt(E / Fy);

                var Zx_per_Sx = Zx / Sx;

                var h_coeff = h_c / h_p;
                var lambda_p2 = h_coeff * Math.Sqrt(E / Fy) / Math.Pow((0.54 * Zx_per_Sx) - 0.09, 2);

                var flange = new table_b4_1b_result()
                {
                    lambda = twiceCentroidToCompressionFlange_hc / tw,
                    lambda_p = Math.Min(lambda_p2, lambda_p1),
                    lambda_r = lambda_p1,
                };
                return flange;
            }

            // A lightly loaded compression flange relative to the whole section skips the web
            // check and returns 1.
            if (Iyc / Iy <= 0.23)
            {
                return 1;
            }

            var mp_per_myc_denom = Fy * Zx;

            table_b4_1b_result flange = !section.module ? table_b4_case_16() :
            new()
            {
                lambda = h / tw,
                lambda_p = 3.76 * Math.Sqrt(E / Fy),
                lambda_r = 5.7 * Math.Sqrt(E / Fy),
            };

            var lambda = twiceCentroidToCompressionFlange_hc / tw;
            if (lambda <= flange.lambda_p)
            {
                return mp_per_myc_denom / M_yc;
            }
            else
            {
                // For example, with Mp/Myc = 1.2 and lambda halfway between the limits: 1.2 −
                // 0.2·0.5 = 1.1. At lambda_r the factor reaches exactly 1.
                return mp_per_myc_denom / M_yc - (mp_per_myc_denom / M_yc - 1) * ((lambda - flange.lambda_p) / (flange.lambda_r - flange.lambda_p));
            }
        }
    }
}
