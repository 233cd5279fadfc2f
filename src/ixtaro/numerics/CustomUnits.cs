/*
 * Defines two custom units and registers both with Units in the static constructor, which runs
 * once before any static member of CustomUnits is first used.
 */
namespace ixtaro.numerics;

static class CustomUnits
{
	internal static unit_info_data EuALUnits
	{
		get
		{
			RationalNumber coeff = new(1);
			return unit_info_data.create("custom-eu-al-unit", MeasurementType.Length, UnitFamily.SI, "m²/m", coeff, "eu-al-units");
		}
	}
	internal static unit_info_data EuAGUnits
	{
		get
		{
			RationalNumber coeff = new(1);
			return unit_info_data.create("custom-eu-ag-unit", null, UnitFamily.SI, "m²/g", coeff, "eu-ag-units");
		}
	}

	static CustomUnits()
	{
		Units.registerCustomUnit(EuALUnits);
		Units.registerCustomUnit(EuAGUnits);
	}
}
