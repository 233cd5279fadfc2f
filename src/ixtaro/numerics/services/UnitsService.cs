/*
 * Holds an AvailableUnits collection and fills it with unit categories when init runs.
 */
namespace ixtaro.numerics.services
{
    class UnitsService
	{

		/// <summary>
		/// Registers every unit category by chained calls and returns this for chaining.
		/// </summary>
		public UnitsService init()
		{
            availableUnits

				.withDimensionlessUnits()
				.withAreaUnits()
				.withForceDensityUnits()
				.withForceUnits()
				.withInertiaUnits()
				.withLength6Units()
				.withLengthUnits()
                .withMomentUnits()
				.withPressureUnits()
				.withVolumeUnits()
				.withAngleUnits()
                ;


			return this;
		}
        private readonly AvailableUnits availableUnits = new AvailableUnits();

	}
}
