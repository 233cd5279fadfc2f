/*
 * Translates between semantic names of quantities and MeasurementType values, in both directions.
 * The forward map is many-to-one, so a round trip can change the name: "deflection" maps to
 * Length, and Length maps back to "length".
 */
using System.Collections.Generic;

namespace ixtaro.numerics;

static class UnitSemanticExtensions
{
	/// <summary>
	/// Keys use the default case-sensitive string comparer. Several names share a type, such as
	/// dimensions with length and elastic_modulus with pressure.
	/// </summary>
	public static readonly Dictionary<string, MeasurementType> unitSemanticToMeasurementType = new ()
	{
		["length"] = MeasurementType.Length,
		["deflection"] = MeasurementType.Length,
		["dimensions"] = MeasurementType.Length,
		["area"] = MeasurementType.Area,
		["volume"] = MeasurementType.Volume,
		["inertia"] = MeasurementType.Inertia,
		["length_6"] = MeasurementType.Length6,
		["force"] = MeasurementType.Force,
		["force_density"] = MeasurementType.ForceDensity,
		["mass_volume_density"] = MeasurementType.MassVolumeDensity,
		["moment"] = MeasurementType.Moment,
		["pressure"] = MeasurementType.Pressure,
		["elastic_modulus"] = MeasurementType.Pressure,
		["angle"] = MeasurementType.Angle,
		["dimensionless"] = MeasurementType.Dimensionless,
	};
	/// <summary>
	/// The indexer throws KeyNotFoundException for a name missing from the table and
	/// ArgumentNullException for null.
	/// </summary>
	public static MeasurementType getMeasurementType (this string semantic)
	{
		return unitSemanticToMeasurementType[semantic];
	}

	private static readonly Dictionary<MeasurementType, string> measurementTypeToUnitSemantic = new ()
	{
		[MeasurementType.Length] = "length",
		[MeasurementType.Area] = "area", 
		[MeasurementType.Volume] = "volume", 
		[MeasurementType.Inertia] = "inertia", 
		[MeasurementType.Length6] = "length_6", 
		[MeasurementType.Force] = "force", 
		[MeasurementType.ForceDensity] = "force_density",
		[MeasurementType.MassVolumeDensity] = "mass_volume_density",
		[MeasurementType.Moment] = "moment", 
		[MeasurementType.Pressure] = "pressure", 
		[MeasurementType.Angle] = "angle",
		[MeasurementType.Dimensionless] = "dimensionless",
	};
	/// <summary>
	/// Returns the one canonical name for a type; a type missing from the table throws
	/// KeyNotFoundException.
	/// </summary>
	public static string getDefaultSemanticType (this MeasurementType self)
	{
		return measurementTypeToUnitSemantic[self];
	}
}
