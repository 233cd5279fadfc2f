namespace ixsavo.model.strength
{
    /// <summary>
    /// The strength of one limit state (nominal, or allowed once divided by the safety factor);
    /// no value where it could not be found.
    /// </summary>
    internal class strength_result
    {
        public double? value;

        /// <summary> True where the limit state does not apply to the section. </summary>
        public bool notApplicable;

        /// <summary> The allowed strength (ASD): the nominal strength over the safety factor Ω. </summary>
        public strength_result withSafetyFactor(double safetyFactor)
        {
            // Lifted division: a null value stays null. For example, 300 / 1.67 ≈ 179.6.
            // notApplicable carries over unchanged.
            return new strength_result { value = value / safetyFactor, notApplicable = notApplicable };
        }
    }
}
