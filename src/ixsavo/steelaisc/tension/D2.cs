using ixsavo.model.calculation;
using ixsavo.model.strength;

namespace ixsavo.steelaisc.tension
{
    /// <summary>
    /// Sections are generally determined to be suitable on the basis of the available strength of
    /// the member with regard to two limit states.
    /// </summary>
    internal static class D2
    {
        /// <summary>
        /// D2.1 Yielding on the Gross Area
        /// </summary>
        public static double tensileYielding(double yieldStrength, double grossArea)
        {
            // For example, Fy 50 × Ag 10 = 500.
            return yieldStrength * grossArea;
        }


        /// <summary>
        /// D2.2 Rupture on the Effective Net Area
        /// </summary>
        public static double tensileRupture(double minimumTensileStrength, double grossArea, double effectiveNetAreaFactor)
        {
            // The effective net area is taken as the factor times the gross area, e.g. Fu 58 ×
            // 0.85 × 10 = 493.
            return minimumTensileStrength * effectiveNetAreaFactor * grossArea;
        }
    }


    internal static class Tension
    {
        public const double YIELDING_SAFETY_FACTOR = 1.67;
        public const double RUPTURE_SAFETY_FACTOR = 2.0;


        public static ixsavo.model.strength.tension_strength tensileStrength(section_properties profile, double effectiveNetAreaFactor)
        {
            // A missing Fy leaves yielding null, independent of rupture.
            var Ty = profile.yield_stress_Fy is null ? (double?)null : D2.tensileYielding(profile.yield_stress_Fy.Value, profile.gross_area);
            // A missing Fu gives a null rupture value rather than zero, so an unknown strength is
            // never reported as no strength.
            var Tr = profile.minimum_tensile_strength_Fu is null ? (double?)null : D2.tensileRupture(profile.minimum_tensile_strength_Fu.Value, profile.gross_area, effectiveNetAreaFactor);

            return new ixsavo.model.strength.tension_strength
            {
                yielding = new ixsavo.model.strength.strength_result { value = Ty },
                rupture = new ixsavo.model.strength.strength_result { value = Tr },
            };
        }
    }
}
