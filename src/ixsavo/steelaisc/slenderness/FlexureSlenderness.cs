using System;
using ixsavo.model.calculation;
using jalrofen.utils;

namespace ixsavo.steelaisc.slenderness
{
    static class FlexureSlenderness
    {
        /// <summary>
        /// Computes 4/√(h/t_w), passed through MathUtils.clamp with bounds 0.35 and 0.76. For
        /// example, h/t_w = 100 gives 0.4, and h/t_w = 16 gives 1.0, which is reduced to 0.76.
        /// </summary>
        private static double k_c(double h, double t_w)
        {
            var result = 4.0 / Math.Sqrt(h/t_w);
            return MathUtils.clamp(result, 0.35, .76);
        }

        public static table_b4_1b_result case_11_flanges_of_built_up_I_shapes(table_b4_1b_input _)
        {
            // An S_xt/S_xc ratio at or above 0.7 gives 0.7·Fy. Below that it gives the ratio times
            // Fy with a floor of 0.5·Fy, so a ratio of 0.6 gives 0.6·Fy and 0.4 gives 0.5·Fy.
            double getF_L()
            {
                return (_.S_xt.Value/_.S_xc.Value) switch
                {
                    var v when v >= 0.7 => 0.7 * _.Fy,
                    var v               => Math.Max(v * _.Fy, 0.50 * _.Fy)
                };
            }
            double h = _.h.Value;
            double t_w = _.t_w.Value;
            var k = k_c(h, t_w);
            var F_L = getF_L();
            return new table_b4_1b_result
            {
                lambda   = _.b.Value / _.flange_thickness_tf.Value,
                lambda_p = 0.38 * Math.Sqrt(_.E/_.Fy),
                lambda_r = 0.95*Math.Sqrt((k*_.E)/F_L)
            };
        }

        public static table_b4_1b_result case_12(
            table_b4_1b_input _) =>
            new ()
            {
                lambda = _.b.Value / _.flange_thickness_tf.Value,
                lambda_p = 0.54*Math.Sqrt(_.E/_.Fy),
                lambda_r = 0.91*Math.Sqrt((_.E/_.Fy))
            };

        /// <summary>
        /// Tee stems measure slenderness as depth over web thickness rather than flange width over
        /// thickness.
        /// </summary>
        public static table_b4_1b_result case_14_tee_stem(
            table_b4_1b_input _) =>
            new ()
            {
                lambda = _.d.Value / _.t_w.Value,
                lambda_p = 0.84*Math.Sqrt(_.E/_.Fy),
                lambda_r = 1.52*Math.Sqrt((_.E/_.Fy))
            };

        public static table_b4_1b_result case_18(
            table_b4_1b_input _) =>
            new ()
            {
                lambda = _.b.Value / _.flange_thickness_tf.Value,
                lambda_p = 1.12*Math.Sqrt(_.E/_.Fy),
                lambda_r = 1.4*Math.Sqrt(_.E/_.Fy)
            };

        public static table_b4_1b_result case_21(
            table_b4_1b_input _) =>
            new ()
            {
                lambda = _.b.Value / _.flange_thickness_tf.Value,
                lambda_p = 1.12*Math.Sqrt(_.E/_.Fy),
                lambda_r = 1.49*Math.Sqrt(_.E/_.Fy)
            };

    }
}
