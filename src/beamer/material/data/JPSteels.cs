/*
 * Defines a fixed table of Japanese structural steel grades as material records, built once when
 * the class is first used. Each record pairs an identifier and a standard code with stiffness,
 * density, thickness-dependent yield strengths and tensile strength. Every quantity is written as
 * a plain number multiplied by a unit constant from ixtaro.numerics, so each one carries its units
 * instead of being a bare double. Nothing here reads or changes the table after it is built;
 * consumers reach it through the static list field.
 */
using beamer.model.material;
using System;

namespace beamer.material.data
{
	/// <summary>
	/// The class is static and has no access modifier, so it is internal to its assembly and holds
	/// only the shared list. No instance can be made.
	/// </summary>
	static class JPSteels
	{
		/// <summary>
		/// Holds eleven records, ordered SS330, SS400, SS490, SS540, SM400, SM490, SM490Y, SM520,
		/// SM570, SN400 and SN490. They are grouped by the reference string JIS G 3101, 3106 and
		/// 3136. All eleven use country "jp", category "steel", the same nameKey, 200 GPa elastic
		/// modulus, 77.2 GPa shear modulus and 7850 kg/m³ weight density. So standardCode, the
		/// yield table and the tensile figures are the only fields that tell grades apart. nameKey
		/// is the enum member's ToString text, not a translated label. Every yield tuple uses
		/// ShapeSelector.any.
		/// </summary>
		public static material_db_record[] list =
		new material_db_record[]
		{
			new material_db_record {
				// Each id is a distinct 22-character token that no other record repeats; keep new
				// ids unique. In every yieldStrengths array the millimetre values rise from one
				// entry to the next, and the paired MPa value never rises. For SS330, 16 mm gives
				// 205, 40 mm gives 195, 100 mm gives 175 and 400 mm gives 165. The SM grades
				// repeat a value where 75 and 100 mm share a strength. SN400 and SN490 start at 40
				// mm, and SS540 stops at 40 mm. SS540 also sets a single ultimateStrengthTension
				// (540 MPa) instead of the (low, high) ultimateStrengthTensionRange used by the
				// other ten. SM490Y and SM520 share a yield table but differ in range: 490–610
				// versus 520–640 MPa.
				id = "l2T3fc51RcueoB6EgERuKA",
				country = "jp",
				category = "steel",
				nameKey = ixtaro.strings.deflection_materials.steel.ToString(),
				standardCode = "SS330",
				reference = "JIS G 3101",
				elasticModulus = 200d * ixtaro.numerics.PressureUnits.Gpa,
				shearModulus = 77.2 * ixtaro.numerics.PressureUnits.Gpa,
				weightDensity = 7850d * ixtaro.numerics.MassVolumeDensityUnits.KilogramsPerCubicMeter,
				yieldStrengths = new ValueTuple<ShapeSelector, ixtaro.numerics.value_with_units, ixtaro.numerics.value_with_units>[]
				{
					(ShapeSelector.any,
					16d * ixtaro.numerics.LengthUnits.Millimeter,
					205d * ixtaro.numerics.PressureUnits.Mpa),

					(ShapeSelector.any,
					40d * ixtaro.numerics.LengthUnits.Millimeter,
					195d * ixtaro.numerics.PressureUnits.Mpa),

					(ShapeSelector.any,
					100d * ixtaro.numerics.LengthUnits.Millimeter,
					175d * ixtaro.numerics.PressureUnits.Mpa),

					(ShapeSelector.any,
					400d * ixtaro.numerics.LengthUnits.Millimeter,
					165d * ixtaro.numerics.PressureUnits.Mpa),
				},
				ultimateStrengthTensionRange = (
					330d * ixtaro.numerics.PressureUnits.Mpa,
					430d * ixtaro.numerics.PressureUnits.Mpa)
			},

			new material_db_record {
				id = "G1JG5waORkafpwQY6EKRJA",
				country = "jp",
				category = "steel",
				nameKey = ixtaro.strings.deflection_materials.steel.ToString(),
				standardCode = "SS400",
				reference = "JIS G 3101",
				elasticModulus = 200d * ixtaro.numerics.PressureUnits.Gpa,
				shearModulus = 77.2 * ixtaro.numerics.PressureUnits.Gpa,
				weightDensity = 7850d * ixtaro.numerics.MassVolumeDensityUnits.KilogramsPerCubicMeter,
				yieldStrengths = new ValueTuple<ShapeSelector, ixtaro.numerics.value_with_units, ixtaro.numerics.value_with_units>[]
				{
					(ShapeSelector.any,
					16d * ixtaro.numerics.LengthUnits.Millimeter,
					245d * ixtaro.numerics.PressureUnits.Mpa),

					(ShapeSelector.any,
					40d * ixtaro.numerics.LengthUnits.Millimeter,
					235d * ixtaro.numerics.PressureUnits.Mpa),

					(ShapeSelector.any,
					100d * ixtaro.numerics.LengthUnits.Millimeter,
					215d * ixtaro.numerics.PressureUnits.Mpa),

					(ShapeSelector.any,
					400d * ixtaro.numerics.LengthUnits.Millimeter,
					205d * ixtaro.numerics.PressureUnits.Mpa),
				},
				ultimateStrengthTensionRange = (
					400d * ixtaro.numerics.PressureUnits.Mpa,
					510d * ixtaro.numerics.PressureUnits.Mpa)
			},

			new material_db_record {
				id = "w9PJJxsCTtCGNMxD3ArvmA",
				country = "jp",
				category = "steel",
				nameKey = ixtaro.strings.deflection_materials.steel.ToString(),
				standardCode = "SS490",
				reference = "JIS G 3101",
				elasticModulus = 200d * ixtaro.numerics.PressureUnits.Gpa,
				shearModulus = 77.2 * ixtaro.numerics.PressureUnits.Gpa,
				weightDensity = 7850d * ixtaro.numerics.MassVolumeDensityUnits.KilogramsPerCubicMeter,
				yieldStrengths = new ValueTuple<ShapeSelector, ixtaro.numerics.value_with_units, ixtaro.numerics.value_with_units>[]
				{
					(ShapeSelector.any,
					16d * ixtaro.numerics.LengthUnits.Millimeter,
					285d * ixtaro.numerics.PressureUnits.Mpa),

					(ShapeSelector.any,
					40d * ixtaro.numerics.LengthUnits.Millimeter,
					275d * ixtaro.numerics.PressureUnits.Mpa),

					(ShapeSelector.any,
					100d * ixtaro.numerics.LengthUnits.Millimeter,
					255d * ixtaro.numerics.PressureUnits.Mpa),

					(ShapeSelector.any,
					400d * ixtaro.numerics.LengthUnits.Millimeter,
					245d * ixtaro.numerics.PressureUnits.Mpa),
				},
				ultimateStrengthTensionRange = (
					490d * ixtaro.numerics.PressureUnits.Mpa,
					610d * ixtaro.numerics.PressureUnits.Mpa)
			},

			new material_db_record {
				id = "yDWlZM9dTpGMJ4Ko1XrBdA",
				country = "jp",
				category = "steel",
				nameKey = ixtaro.strings.deflection_materials.steel.ToString(),
				standardCode = "SS540",
				reference = "JIS G 3101",
				elasticModulus = 200d * ixtaro.numerics.PressureUnits.Gpa,
				shearModulus = 77.2 * ixtaro.numerics.PressureUnits.Gpa,
				weightDensity = 7850d * ixtaro.numerics.MassVolumeDensityUnits.KilogramsPerCubicMeter,
				yieldStrengths = new ValueTuple<ShapeSelector, ixtaro.numerics.value_with_units, ixtaro.numerics.value_with_units>[]
				{
					(ShapeSelector.any,
					16d * ixtaro.numerics.LengthUnits.Millimeter,
					400d * ixtaro.numerics.PressureUnits.Mpa),

					(ShapeSelector.any,
					40d * ixtaro.numerics.LengthUnits.Millimeter,
					390d * ixtaro.numerics.PressureUnits.Mpa),
				},
				ultimateStrengthTension = 540d * ixtaro.numerics.PressureUnits.Mpa,
			},

			new material_db_record {
				id = "49kf9xiyTf2MqwJzJ6Ff4A",
				country = "jp",
				category = "steel",
				nameKey = ixtaro.strings.deflection_materials.steel.ToString(),
				standardCode = "SM400",
				reference = "JIS G 3106",
				elasticModulus = 200d * ixtaro.numerics.PressureUnits.Gpa,
				shearModulus = 77.2 * ixtaro.numerics.PressureUnits.Gpa,
				weightDensity = 7850d * ixtaro.numerics.MassVolumeDensityUnits.KilogramsPerCubicMeter,
				yieldStrengths = new ValueTuple<ShapeSelector, ixtaro.numerics.value_with_units, ixtaro.numerics.value_with_units>[]
				{
					(ShapeSelector.any,
					16d * ixtaro.numerics.LengthUnits.Millimeter,
					245d * ixtaro.numerics.PressureUnits.Mpa),

					(ShapeSelector.any,
					40d * ixtaro.numerics.LengthUnits.Millimeter,
					235d * ixtaro.numerics.PressureUnits.Mpa),

					(ShapeSelector.any,
					75d * ixtaro.numerics.LengthUnits.Millimeter,
					215d * ixtaro.numerics.PressureUnits.Mpa),

					(ShapeSelector.any,
					100d * ixtaro.numerics.LengthUnits.Millimeter,
					215d * ixtaro.numerics.PressureUnits.Mpa),

					(ShapeSelector.any,
					160d * ixtaro.numerics.LengthUnits.Millimeter,
					205d * ixtaro.numerics.PressureUnits.Mpa),

					(ShapeSelector.any,
					200d * ixtaro.numerics.LengthUnits.Millimeter,
					195d * ixtaro.numerics.PressureUnits.Mpa),
				},
				ultimateStrengthTensionRange = (
					400d * ixtaro.numerics.PressureUnits.Mpa,
					510d * ixtaro.numerics.PressureUnits.Mpa)
			},

			new material_db_record {
				id = "ONVQJLulSmOOpSVUlbTy2w",
				country = "jp",
				category = "steel",
				nameKey = ixtaro.strings.deflection_materials.steel.ToString(),
				standardCode = "SM490",
				reference = "JIS G 3106",
				elasticModulus = 200d * ixtaro.numerics.PressureUnits.Gpa,
				shearModulus = 77.2 * ixtaro.numerics.PressureUnits.Gpa,
				weightDensity = 7850d * ixtaro.numerics.MassVolumeDensityUnits.KilogramsPerCubicMeter,
				yieldStrengths = new ValueTuple<ShapeSelector, ixtaro.numerics.value_with_units, ixtaro.numerics.value_with_units>[]
				{
					(ShapeSelector.any,
					16d * ixtaro.numerics.LengthUnits.Millimeter,
					325d * ixtaro.numerics.PressureUnits.Mpa),

					(ShapeSelector.any,
					40d * ixtaro.numerics.LengthUnits.Millimeter,
					315d * ixtaro.numerics.PressureUnits.Mpa),

					(ShapeSelector.any,
					75d * ixtaro.numerics.LengthUnits.Millimeter,
					295d * ixtaro.numerics.PressureUnits.Mpa),

					(ShapeSelector.any,
					100d * ixtaro.numerics.LengthUnits.Millimeter,
					295d * ixtaro.numerics.PressureUnits.Mpa),

					(ShapeSelector.any,
					160d * ixtaro.numerics.LengthUnits.Millimeter,
					285d * ixtaro.numerics.PressureUnits.Mpa),

					(ShapeSelector.any,
					200d * ixtaro.numerics.LengthUnits.Millimeter,
					275d * ixtaro.numerics.PressureUnits.Mpa),
				},
				ultimateStrengthTensionRange = (
					490d * ixtaro.numerics.PressureUnits.Mpa,
					610d * ixtaro.numerics.PressureUnits.Mpa)
			},

			new material_db_record {
				id = "Sw2p2mAaQ1q36MxDtqkVXg",
				country = "jp",
				category = "steel",
				nameKey = ixtaro.strings.deflection_materials.steel.ToString(),
				standardCode = "SM490Y",
				reference = "JIS G 3106",
				elasticModulus = 200d * ixtaro.numerics.PressureUnits.Gpa,
				shearModulus = 77.2 * ixtaro.numerics.PressureUnits.Gpa,
				weightDensity = 7850d * ixtaro.numerics.MassVolumeDensityUnits.KilogramsPerCubicMeter,
				yieldStrengths = new ValueTuple<ShapeSelector, ixtaro.numerics.value_with_units, ixtaro.numerics.value_with_units>[]
				{
					(ShapeSelector.any,
					16d * ixtaro.numerics.LengthUnits.Millimeter,
					365d * ixtaro.numerics.PressureUnits.Mpa),

					(ShapeSelector.any,
					40d * ixtaro.numerics.LengthUnits.Millimeter,
					355d * ixtaro.numerics.PressureUnits.Mpa),

					(ShapeSelector.any,
					75d * ixtaro.numerics.LengthUnits.Millimeter,
					335d * ixtaro.numerics.PressureUnits.Mpa),

					(ShapeSelector.any,
					100d * ixtaro.numerics.LengthUnits.Millimeter,
					325d * ixtaro.numerics.PressureUnits.Mpa),
				},
				ultimateStrengthTensionRange = (
					490d * ixtaro.numerics.PressureUnits.Mpa,
					610d * ixtaro.numerics.PressureUnits.Mpa)
			},

			new material_db_record {
				id = "yIaf9gOnQLqR91-Cy3PGcg",
				country = "jp",
				category = "steel",
				nameKey = ixtaro.strings.deflection_materials.steel.ToString(),
				standardCode = "SM520",
				reference = "JIS G 3106",
				elasticModulus = 200d * ixtaro.numerics.PressureUnits.Gpa,
				shearModulus = 77.2 * ixtaro.numerics.PressureUnits.Gpa,
				weightDensity = 7850d * ixtaro.numerics.MassVolumeDensityUnits.KilogramsPerCubicMeter,
				yieldStrengths = new ValueTuple<ShapeSelector, ixtaro.numerics.value_with_units, ixtaro.numerics.value_with_units>[]
				{
					(ShapeSelector.any,
					16d * ixtaro.numerics.LengthUnits.Millimeter,
					365d * ixtaro.numerics.PressureUnits.Mpa),

					(ShapeSelector.any,
					40d * ixtaro.numerics.LengthUnits.Millimeter,
					355d * ixtaro.numerics.PressureUnits.Mpa),

					(ShapeSelector.any,
					75d * ixtaro.numerics.LengthUnits.Millimeter,
					335d * ixtaro.numerics.PressureUnits.Mpa),

					(ShapeSelector.any,
					100d * ixtaro.numerics.LengthUnits.Millimeter,
					325d * ixtaro.numerics.PressureUnits.Mpa),
				},
				ultimateStrengthTensionRange = (
					520d * ixtaro.numerics.PressureUnits.Mpa,
					640d * ixtaro.numerics.PressureUnits.Mpa)
			},

			new material_db_record {
				id = "IxPOnIlARliQEIOl3QrwUA",
				country = "jp",
				category = "steel",
				nameKey = ixtaro.strings.deflection_materials.steel.ToString(),
				standardCode = "SM570",
				reference = "JIS G 3106",
				elasticModulus = 200d * ixtaro.numerics.PressureUnits.Gpa,
				shearModulus = 77.2 * ixtaro.numerics.PressureUnits.Gpa,
				weightDensity = 7850d * ixtaro.numerics.MassVolumeDensityUnits.KilogramsPerCubicMeter,
				yieldStrengths = new ValueTuple<ShapeSelector, ixtaro.numerics.value_with_units, ixtaro.numerics.value_with_units>[]
				{
					(ShapeSelector.any,
					16d * ixtaro.numerics.LengthUnits.Millimeter,
					460d * ixtaro.numerics.PressureUnits.Mpa),

					(ShapeSelector.any,
					40d * ixtaro.numerics.LengthUnits.Millimeter,
					450d * ixtaro.numerics.PressureUnits.Mpa),

					(ShapeSelector.any,
					75d * ixtaro.numerics.LengthUnits.Millimeter,
					430d * ixtaro.numerics.PressureUnits.Mpa),

					(ShapeSelector.any,
					100d * ixtaro.numerics.LengthUnits.Millimeter,
					420d * ixtaro.numerics.PressureUnits.Mpa),
				},
				ultimateStrengthTensionRange = (
					570d * ixtaro.numerics.PressureUnits.Mpa,
					720d * ixtaro.numerics.PressureUnits.Mpa)
			},

			new material_db_record {
				id = "ahtytrp_Tpe0UJfmxH19Iw",
				country = "jp",
				category = "steel",
				nameKey = ixtaro.strings.deflection_materials.steel.ToString(),
				standardCode = "SN400",
				reference = "JIS G 3136",
				elasticModulus = 200d * ixtaro.numerics.PressureUnits.Gpa,
				shearModulus = 77.2 * ixtaro.numerics.PressureUnits.Gpa,
				weightDensity = 7850d * ixtaro.numerics.MassVolumeDensityUnits.KilogramsPerCubicMeter,
				yieldStrengths = new ValueTuple<ShapeSelector, ixtaro.numerics.value_with_units, ixtaro.numerics.value_with_units>[]
				{
					(ShapeSelector.any,
					40d * ixtaro.numerics.LengthUnits.Millimeter,
					235d * ixtaro.numerics.PressureUnits.Mpa),

					(ShapeSelector.any,
					100d * ixtaro.numerics.LengthUnits.Millimeter,
					215d * ixtaro.numerics.PressureUnits.Mpa),
				},
				ultimateStrengthTensionRange = (
					400d * ixtaro.numerics.PressureUnits.Mpa,
					510d * ixtaro.numerics.PressureUnits.Mpa)
			},

			new material_db_record {
				id = "CvQ3BoyKTN-9teE6y3SWqw",
				country = "jp",
				category = "steel",
				nameKey = ixtaro.strings.deflection_materials.steel.ToString(),
				standardCode = "SN490",
				reference = "JIS G 3136",
				elasticModulus = 200d * ixtaro.numerics.PressureUnits.Gpa,
				shearModulus = 77.2 * ixtaro.numerics.PressureUnits.Gpa,
				weightDensity = 7850d * ixtaro.numerics.MassVolumeDensityUnits.KilogramsPerCubicMeter,
				yieldStrengths = new ValueTuple<ShapeSelector, ixtaro.numerics.value_with_units, ixtaro.numerics.value_with_units>[]
				{
					(ShapeSelector.any,
					40d * ixtaro.numerics.LengthUnits.Millimeter,
					325d * ixtaro.numerics.PressureUnits.Mpa),

					(ShapeSelector.any,
					100d * ixtaro.numerics.LengthUnits.Millimeter,
					295d * ixtaro.numerics.PressureUnits.Mpa),
				},
				ultimateStrengthTensionRange = (
					490d * ixtaro.numerics.PressureUnits.Mpa,
					610d * ixtaro.numerics.PressureUnits.Mpa)
			},
		};
	}
}
