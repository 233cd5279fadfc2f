using jalrofen.utils;
using ixsavo.steelaisc.slenderness;
using System;

namespace ixsavo.steelaisc.flexure
{
    internal static class F6
    {
        public static double yielding_Mp(double Fy, double Zy, double Sy)
        {
            double Mp_1 = Fy * Zy;
            // The 1.6·Fy·Sy cap governs only once Zy/Sy exceeds 1.6; Zy/Sy = 1.5 leaves Fy·Zy.
            double Mp_2 = 1.6 * Fy * Sy;
            return Math.Min(Mp_1, Mp_2);
        }

        /// <summary>
        /// Returns the nominal flexural strength related to flange local buckling.
        /// </summary>
        /// <param name="E">steel elastic modulus</param>
        /// <param name="Fy">steel yield strength</param>
        /// <param name="Zy">plastic section modulus Zy</param>
        /// <param name="Sy">elastic section modulus Sy</param>
        /// <returns>
        ///Null if not applicable.
        ///</returns>
        public static double? flangeLocalBuckling(double E, double Fy, double Zy, double Sy, double b, double tf, table_b4_1b_result flange)
        {
            double yielding_Mp = F6.yielding_Mp(Fy, Zy, Sy);
            switch (flange.ratio)
            {
                case flexure_limiting_ratio.compact:
                    {
                        // Null tells the caller that flange local buckling does not limit a
                        // compact flange.
                        return null;
                    }

                case flexure_limiting_ratio.noncompact:
                    {
                        var (slenderness, lambda_r) = (b / tf, flange.lambda_r);
                        // A fraction of 0 at lambda_p yields Mp; 1 at lambda_r yields 0.7·Fy·Sy.
                        double lambda_ratio = (slenderness - flange.lambda_p) / (lambda_r - flange.lambda_p);

                        return yielding_Mp - (yielding_Mp - 0.7 * Fy * Sy) * lambda_ratio;
                    }

                case flexure_limiting_ratio.slender:
                    {
                        double lambda_ratio = b / tf;

                        // Strength falls with the square of b/tf: b/tf = 20 divides 0.69·E·Sy by
                        // 400.
                        return 0.69 * E / Math.Pow(lambda_ratio, 2) * Sy;
                    }

                default:
                    throw new Exception();
            }
        }


    }
}
