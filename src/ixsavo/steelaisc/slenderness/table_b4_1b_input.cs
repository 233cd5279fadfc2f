namespace ixsavo.steelaisc.slenderness
{
    /// <summary>
    /// The section dimensions and steel properties the cases of AISC 360 Table B4.1b read.
    /// </summary>
    struct table_b4_1b_input
    {
        public double E;
        public double Fy;
        /// <summary>
        /// Each case reads only the dimensions it needs, and reading one that is unset throws.
        /// </summary>
        public double? b;
        public double? d;
        public double? h;
        public double? t_w;
        public double? flange_thickness_tf;
        public double? S_xt;
        public double? S_xc;
    }
}
