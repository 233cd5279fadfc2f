namespace ixsavo.model.strength
{
    /// <summary>
    /// The allowable strengths of a library section over a span, for the section summary.
    /// </summary>
    internal struct section_strength
    {
        public double? yield_stress;
        public double? ultimate_stress;
        /// <summary>
        /// Plain doubles with no units attached, unlike value_with_units elsewhere; null means
        /// there is no value.
        /// </summary>
        public double? max_unitform_load;
        public double? flexure;
        public double? shear;
        public double? tension;
        public double? compression;
    }
}
