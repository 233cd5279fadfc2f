namespace ixsavo.steelaisc.slenderness
{
    /// <summary>
    /// A width-to-thickness ratio λ of an element in flexure with its limits of AISC 360 Table B4.1b:
    /// compact where λ ≤ λp, noncompact where λp &lt; λ ≤ λr, slender beyond.
    /// </summary>
    struct table_b4_1b_result
    {
        public double lambda;
        public double lambda_p;
        public double lambda_r;

        /// <summary>
        /// Both limits are inclusive: λ equal to λp is compact, and λ equal to λr is noncompact. A
        /// NaN λ fails both tests and counts as slender.
        /// </summary>
        public flexure_limiting_ratio ratio =>
            lambda <= lambda_p ? flexure_limiting_ratio.compact
            : lambda <= lambda_r ? flexure_limiting_ratio.noncompact
            : flexure_limiting_ratio.slender;
    }
}
