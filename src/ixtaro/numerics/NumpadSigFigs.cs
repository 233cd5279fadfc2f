using jalrofen.utils;

namespace ixtaro.numerics
{
    /**
	 * When adding anything to the sigfigs then remember to clean the rounding error by using the above symbol system: ≈
	 */
    static class NumpadSigFigs
    {
        /**
         * This value is used to handle error buildup when converting units on numpad.
         * This is the raw format without unit conversion.
         * Set to value that allows for enough rounding during unit conversions not to be seen by most users.
         * For example try:
         *
         * 1 kg -> lb -> imp.ton -> US st -> lb -> kg
         *
         * SigFigs == 16 shows the following error:
         * 1.000000000000002 kg -> 212.76238840055147 lb -> 0.106166535715256 imp.ton -> 15.2 US st -> 212.76238840055276 lb -> 0.9999999999999982 kg
         *
         * SigFigs == 5 shows no displayed value:
         * 1.0 kg -> 212.8 lb -> 0.106 imp.ton -> 15.2 US st -> 212.8 lb -> 1.0 kg
         *
         * Set to value that allows for enough rounding during unit conversions not to be seen by most users.
         */
        public const int NumpadTrimmingForUnitConvertedValues = 5;

        /** A height value of 0.03 mm really is 0.0300000000001 or similar, this handles that issue when exceeding 1m is an issue */
        private const int NumpadValueComparison = 8;

        /// <summary>
        /// Rounds to 8 significant figures so that float noise does not decide a comparison. For
        /// example 0.0300000000001 becomes 0.03 and then equals the value the user typed.
        /// </summary>
        public static double roundSigFigsForComparison(this double value)
        {
                return MathUtils.RoundSignificantFigures(value, NumpadValueComparison);
        }
    }
}
