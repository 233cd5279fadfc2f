/*
 * Builds one registry that maps each measurement type to its units, with each unit stored under
 * its own key. The static all instance is built once, during type initialization, by chaining
 * with* calls. Each call adds one measurement type through the shared with helper and returns the
 * same instance, which lets the calls chain.
 */
using System.Linq;
using System.Collections.Generic;

namespace ixtaro.numerics;

class AvailableUnits : Dictionary<MeasurementType, Dictionary<unit_info, unit_info_data>>
{
    public static AvailableUnits all { get; } = 
		new AvailableUnits()
		.withLengthUnits()
		.withAreaUnits()
		.withVolumeUnits()
		.withInertiaUnits()
		.withLength6Units()
		.withForceUnits()
		.withForceDensityUnits()
		.withMomentUnits()
		.withPressureUnits()
		.withMassVolumeDensityUnits()
		.withAngleUnits();

    /// <summary>
    /// Dictionary.Add throws ArgumentException if unitType is already present, so each with* method
    /// works once per instance. The inner Add also throws when two units in the list share a key.
    /// </summary>
    private AvailableUnits with (MeasurementType unitType, params unit_info_data[] units)
	{
		Add(unitType, []);
		foreach (var unit in units)
		{
			this[unitType].Add(unit.key, unit);
		}

		return this;
	}

	public AvailableUnits withDimensionlessUnits()
	{
		return with(MeasurementType.Dimensionless, DimensionlessUnits.All);
	}

	public AvailableUnits withLengthUnits ()
	{
		return with(MeasurementType.Length, LengthUnits.All);
	}
	
	public AvailableUnits withAreaUnits ()
	{
		return with(MeasurementType.Area, AreaUnits.All);
	}
	
	public AvailableUnits withVolumeUnits ()
	{
		return with(MeasurementType.Volume, VolumeUnits.All);
	}
	
	public AvailableUnits withInertiaUnits ()
	{
		return with(MeasurementType.Inertia, InertiaUnits.All);
	}
	
	public AvailableUnits withLength6Units ()
	{
		return with(MeasurementType.Length6, Length6Units.All);
	}
	
	public AvailableUnits withForceUnits ()
	{
		// Lists five units by name instead of ForceUnits.All, so Ton, ShortTon and LongTon are not
		// registered under Force.
		return with(MeasurementType.Force,
			ForceUnits.Newton,
			ForceUnits.KiloNewton,
			ForceUnits.Kilogram,
			ForceUnits.Pound,
			ForceUnits.Kip
		);
	}

	public AvailableUnits withForceDensityUnits()
	{
		return with(MeasurementType.ForceDensity, ForceDensityUnits.All);
	}

	public AvailableUnits withMomentUnits()
	{
		return with(MeasurementType.Moment, MomentUnits.All);
	}
	
	public AvailableUnits withPressureUnits()
	{
		return with(MeasurementType.Pressure, PressureUnits.All);
	}
	
	public AvailableUnits withAngleUnits()
	{
		return with(MeasurementType.Angle, AngleUnits.All);
	}

	public AvailableUnits withMassVolumeDensityUnits()
	{
		return with(MeasurementType.MassVolumeDensity, MassVolumeDensityUnits.All);
	}
}
