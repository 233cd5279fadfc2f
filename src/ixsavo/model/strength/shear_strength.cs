namespace ixsavo.model.strength
{
    /// <summary>
    /// The shear strengths Vn of AISC 360 chapter G: the governing one, and for webs (G2) the
    /// strengths without and with tension field action.
    /// </summary>
    class shear_strength
    {
        /// <summary>
        /// Nominal values; withSafetyFactor gives the allowed ones by dividing by Ω.
        /// </summary>
        public strength_result? shear;
        public strength_result? websWithoutTensionFieldAction;
        public strength_result? interiorWebPanelsWithFieldAction;
    }
}
