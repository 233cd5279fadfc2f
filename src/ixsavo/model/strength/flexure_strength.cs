namespace ixsavo.model.strength
{
    /// <summary>
    /// The flexural strengths Mn of the limit states of AISC 360 chapter F; a limit state that
    /// the section's case does not check is null.
    /// </summary>
    internal class flexure_strength
    {
        /// <summary>
        /// FlexureLimit.min and maybeLimits each list these ten fields. A new limit state must be
        /// added to both.
        /// </summary>
        public strength_result? yielding;
        public strength_result? lateralTorsionalBuckling;
        public strength_result? localBuckling;
        public strength_result? flangeLocalBuckling;
        public strength_result? compressionFlangeLocalBuckling;
        public strength_result? webLocalBuckling;
        public strength_result? compressionStemLocalBuckling;
        public strength_result? compressionFlangeYielding;
        public strength_result? tensionFlangeYielding;
        public strength_result? legLocalBuckling;
    }
}
