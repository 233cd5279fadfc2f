namespace ixsavo.model.limitchecks
{
    /// <summary> How much of its capacity a design uses: the greatest demand over capacity of its checks. </summary>
    internal struct check_percentages
    {
        /// <summary>
        /// Null when no check gave a ratio.
        /// </summary>
        public double? overall;
    }
}
