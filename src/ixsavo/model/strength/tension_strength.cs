namespace ixsavo.model.strength
{
    /// <summary>
    /// The tensile strengths Pn of AISC 360 chapter D: yielding on the gross area and rupture
    /// on the effective net area.
    /// </summary>
    internal class tension_strength
    {
        /// <summary>
        /// TensionLimit divides yielding and rupture by their own safety factors.
        /// </summary>
        public strength_result? yielding;
        public strength_result? rupture;
    }
}
