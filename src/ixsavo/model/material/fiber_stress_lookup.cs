using ixtaro.numerics;

namespace ixsavo.model.material {
    /// <summary>
    /// The extreme fiber (bending) strengths of a material for a section: the material's own values and
    /// the effective ones for the section's orientation and size. The flag tells whether a value comes
    /// straight from the material data (true) or was interpolated or extrapolated (false).
    /// </summary>
    internal struct fiber_stress_lookup {
        /// <summary>
        /// A default lookup has every field null. Otherwise each pair carries a value and whether
        /// it came straight from the data.
        /// </summary>
        public (value_with_units, bool)? effectivePositiveExtremeFiberStrength;
        public (value_with_units, bool)? effectiveNegativeExtremeFiberStrength;
        public (value_with_units, bool)? materialExtremeFiberStress;
        public (value_with_units, bool)? materialExtremeFiberStressNegative;
        public (value_with_units, bool)? materialExtremeFiberStressYY;
    }
}
