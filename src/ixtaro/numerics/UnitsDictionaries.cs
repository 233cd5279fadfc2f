/*
 * Catalogues the units of each measurement type, with one static class per type and an All array
 * in each. Base units are built from a conversion coefficient and an optional scale pair. Area,
 * inertia and length-6 units are built from a length unit and an exponent. Density and moment
 * units are quotients or products of force units with length or volume units. Every member is
 * expression-bodied, so each read calls the factory again instead of returning a stored value.
 */
namespace ixtaro.numerics;

static class AngleUnits
{
	/// <summary>
	/// All builds a new array on every read, so a caller that changes it does not affect other
	/// readers.
	/// </summary>
	public static unit_info_data[] All => [Radian, Degree];

	public static unit_info_data Radian => unit_info_data.create(KnownBaseUnitTypes.radian, MeasurementType.Angle, UnitFamily.SI, "rad", new RationalNumber(1), "radian");
	/// <summary>
	/// The coefficient starts from the double Math.PI over 180, about 0.0174533 rad per degree, so
	/// it is not an exact ratio like the other coefficients.
	/// </summary>
	public static unit_info_data Degree => unit_info_data.create(KnownBaseUnitTypes.degree, MeasurementType.Angle, UnitFamily.SI, "deg", new RationalNumber(global::System.Math.PI, 180), "degree");
}

static class AreaUnits
{
	public static unit_info_data[] All =>
	[
		Millimeter,
		Centimeter,
		Meter,
		Inch,
		Foot,
		Yard
	];

	/// <summary>
	/// Each area unit is derived from its LengthUnits counterpart with exponent 2, so it follows
	/// any change made to that length unit.
	/// </summary>
	public static unit_info_data Meter => unit_info_data.create(MeasurementType.Area, "m²", LengthUnits.Meter, 2, "meter-squared", "m2");
	public static unit_info_data Centimeter => unit_info_data.create(MeasurementType.Area, "cm²", LengthUnits.Centimeter, 2, "centimeter-squared", "cm2");
	public static unit_info_data Millimeter => unit_info_data.create(MeasurementType.Area, "mm²", LengthUnits.Millimeter, 2, "millimeter-squared", "mm2");
	public static unit_info_data Inch => unit_info_data.create(MeasurementType.Area, "in²", LengthUnits.Inch, 2, "inch-squared", "in2");
	public static unit_info_data Foot => unit_info_data.create(MeasurementType.Area, "ft²", LengthUnits.Foot, 2, "foot-squared", "ft2");
	public static unit_info_data Yard => unit_info_data.create(MeasurementType.Area, "yd²", LengthUnits.Yard, 2, "yard-squared", "yd2");
}

static class DimensionlessUnits
{
	public static unit_info_data[] All => [Dimensionless];

	public static unit_info_data Dimensionless => unit_info_data.create(KnownBaseUnitTypes.dimensionless, MeasurementType.Dimensionless, UnitFamily.Dimensionless, "", new RationalNumber(1), "dimensionless");
}

static class ForceDensityUnits
{
	public static unit_info_data[] All =>
	[
		NewtonPerMeter,
		KiloNewtonPerMeter,
		KilogramPerMeter,
		PoundPerFoot,
		KipPerFoot
	];

	/// <summary>
	/// Each is a force unit divided by a length unit. The trailing string here repeats the symbol,
	/// and the mass-volume-density units below leave that argument out.
	/// </summary>
	public static unit_info_data NewtonPerMeter => unit_info_data.createQuotient(MeasurementType.ForceDensity, "N/m", UnitFamily.SI, ForceUnits.Newton, LengthUnits.Meter, "newton-per-meter", "N/m");
	public static unit_info_data KiloNewtonPerMeter => unit_info_data.createQuotient(MeasurementType.ForceDensity, "kN/m", UnitFamily.SI, ForceUnits.KiloNewton, LengthUnits.Meter, "kilonewton-per-meter", "kN/m");
	public static unit_info_data KilogramPerMeter => unit_info_data.createQuotient(MeasurementType.ForceDensity, "kg/m", UnitFamily.SI, ForceUnits.Kilogram, LengthUnits.Meter, "kilogram-per-meter", "kg/m");
	/// <summary>
	/// The FPS entries divide pound or kip by foot, so they are built from units whose coefficients
	/// are NEWTONS_PER_POUND and METERS_PER_FOOT.
	/// </summary>
	public static unit_info_data PoundPerFoot => unit_info_data.createQuotient(MeasurementType.ForceDensity, "lb/ft", UnitFamily.FPS, ForceUnits.Pound, LengthUnits.Foot, "pound-per-foot", "lb/ft");
	public static unit_info_data KipPerFoot => unit_info_data.createQuotient(MeasurementType.ForceDensity, "kip/ft", UnitFamily.FPS, ForceUnits.Kip, LengthUnits.Foot, "kilopound-per-foot", "kip/ft");
}

static class ForceUnits
{
	/// <summary>
	/// Gives 0.45359237 × 9.80665 ≈ 4.4482216 N per pound-force. These are properties rather than
	/// fields, so using members declared below them carries no static initialization-order
	/// dependency.
	/// </summary>
	public static RationalNumber NEWTONS_PER_POUND => KG_PER_POUND * NEWTONS_PER_KILOGRAM;
	/// <summary>
	/// Standard gravity: one kilogram-force is 9.80665 N.
	/// </summary>
	public static RationalNumber NEWTONS_PER_KILOGRAM => new RationalNumber(980665, 100000);
	/// <summary>
	/// Kilograms in one avoirdupois pound, 0.45359237, held as an exact ratio.
	/// </summary>
	public static RationalNumber KG_PER_POUND => new RationalNumber(45359237, 100000000);

	/// <summary>
	/// All holds eight units, but AvailableUnits registers only five of them under Force.
	/// </summary>
	public static unit_info_data[] All =>
	[
		Newton,
		KiloNewton,
		Kilogram,
		Ton,
		Pound,
		Kip,
		ShortTon,
		LongTon
	];

	/// <summary>
	/// Newton and KiloNewton share the newton base and coefficient 1. KiloNewton differs only by
	/// the trailing 1000, which matches 1 kN = 1000 N.
	/// </summary>
	public static unit_info_data Newton => unit_info_data.create(KnownBaseUnitTypes.newton, MeasurementType.Force, UnitFamily.SI, "N", new RationalNumber(1), "newton");
	public static unit_info_data KiloNewton => unit_info_data.create(KnownBaseUnitTypes.newton, MeasurementType.Force, UnitFamily.SI, "kN", new RationalNumber(1), "kilonewton", 1000);
	/// <summary>
	/// Kilogram here is kilogram-force: its coefficient NEWTONS_PER_KILOGRAM makes 1 kg of force
	/// match 9.80665 N. Ton uses the same base with a trailing 1000.
	/// </summary>
	public static unit_info_data Kilogram => unit_info_data.create(KnownBaseUnitTypes.kilogram, MeasurementType.Force, UnitFamily.SI, "kg", NEWTONS_PER_KILOGRAM, "kilogram-force");
	public static unit_info_data Ton => unit_info_data.create(KnownBaseUnitTypes.kilogram, MeasurementType.Force, UnitFamily.SI, "Ton", NEWTONS_PER_KILOGRAM, "metric-ton-force", 1000);
	public static unit_info_data Pound => unit_info_data.create(KnownBaseUnitTypes.pound, MeasurementType.Force, UnitFamily.FPS, "lb", NEWTONS_PER_POUND, "pound-force");
	/// <summary>
	/// Kip passes the explicit pair 1000, 1 plus a trailing "kip". ShortTon and LongTon pass only
	/// 2000 and 2240 on the pound base, which match 2000 lb and 2240 lb.
	/// </summary>
	public static unit_info_data Kip => unit_info_data.create(KnownBaseUnitTypes.pound, MeasurementType.Force, UnitFamily.FPS, "kip", NEWTONS_PER_POUND, "kilopound-force", 1000, 1, "kip");
	public static unit_info_data ShortTon => unit_info_data.create(KnownBaseUnitTypes.pound, MeasurementType.Force, UnitFamily.FPS, "short ton", NEWTONS_PER_POUND, "short-ton-force", 2000);
	public static unit_info_data LongTon => unit_info_data.create(KnownBaseUnitTypes.pound, MeasurementType.Force, UnitFamily.FPS, "long ton", NEWTONS_PER_POUND, "long-ton-force", 2240);
}

static class InertiaUnits
{
	public static unit_info_data[] All =>
	[
		Millimeter,
		Centimeter,
		Meter,
		Inch,
		Foot
	];

	/// <summary>
	/// Second-moment units, each built from the matching length unit with exponent 4.
	/// </summary>
	public static unit_info_data Meter => unit_info_data.create(MeasurementType.Inertia, "m⁴", LengthUnits.Meter, 4, "meter-fourth", "m4");
	public static unit_info_data Centimeter => unit_info_data.create(MeasurementType.Inertia, "cm⁴", LengthUnits.Centimeter, 4, "centimeter-fourth", "cm4");
	public static unit_info_data Millimeter => unit_info_data.create(MeasurementType.Inertia, "mm⁴", LengthUnits.Millimeter, 4, "millimeter-fourth", "mm4");
	public static unit_info_data Inch => unit_info_data.create(MeasurementType.Inertia, "in⁴", LengthUnits.Inch, 4, "inch-fourth", "in4");
	public static unit_info_data Foot => unit_info_data.create(MeasurementType.Inertia, "ft⁴", LengthUnits.Foot, 4, "foot-fourth", "ft4");
}

static class Length6Units
{
	public static unit_info_data[] All =>
	[
		Meter,
		Centimeter,
		Millimeter,
		Inch
	];

	/// <summary>
	/// Length to the sixth power, exponent 6. Unlike area and inertia, this list has no foot entry.
	/// </summary>
	public static unit_info_data Meter => unit_info_data.create(MeasurementType.Length6, "m⁶", LengthUnits.Meter, 6, "meter-sixth", "m6");
	public static unit_info_data Centimeter => unit_info_data.create(MeasurementType.Length6, "cm⁶", LengthUnits.Centimeter, 6, "centimeter-sixth", "cm6");
	public static unit_info_data Millimeter => unit_info_data.create(MeasurementType.Length6, "mm⁶", LengthUnits.Millimeter, 6, "millimeter-sixth", "mm6");
	public static unit_info_data Inch => unit_info_data.create(MeasurementType.Length6, "in⁶", LengthUnits.Inch, 6, "inch-sixth", "in6");
}

static class LengthUnits
{
	/// <summary>
	/// Built from the exact inch so that foot and inch agree: 12 × 254/10000 = 3048/10000, which is
	/// 0.3048 m.
	/// </summary>
	public static RationalNumber METERS_PER_FOOT => new RationalNumber(12) * METERS_PER_INCH; // 12 * 2.54 / 100;
	/// <summary>
	/// 0.0254 m per inch, kept as a ratio so that no binary rounding enters it.
	/// </summary>
	public static RationalNumber METERS_PER_INCH => new RationalNumber(254, 10000);

	public static unit_info_data[] All =>
	[
		Millimeter,
		Centimeter,
		Meter,
		Inch,
		Foot,
		Yard
	];

	/// <summary>
	/// SI lengths share the meter base and coefficient 1 and differ only in the trailing pair. The
	/// pairs 1,1, 1,100 and 1,1000 match m, cm = m/100 and mm = m/1000.
	/// </summary>
	public static unit_info_data Meter => unit_info_data.create(KnownBaseUnitTypes.meter, MeasurementType.Length, UnitFamily.SI, "m", new RationalNumber(1), "meter", 1, 1, "m");
	public static unit_info_data Centimeter => unit_info_data.create(KnownBaseUnitTypes.meter, MeasurementType.Length, UnitFamily.SI, "cm", new RationalNumber(1), "centimeter", 1, 100, "cm");
	public static unit_info_data Millimeter => unit_info_data.create(KnownBaseUnitTypes.meter, MeasurementType.Length, UnitFamily.SI, "mm", new RationalNumber(1), "millimeter", 1, 1000, "mm");
	/// <summary>
	/// FPS lengths use the foot base with coefficient METERS_PER_FOOT. Inch passes 1, 12 and yard
	/// passes 3, 1, which match 1 in = 1/12 ft = 0.0254 m and 1 yd = 3 ft = 0.9144 m.
	/// </summary>
	public static unit_info_data Foot => unit_info_data.create(KnownBaseUnitTypes.foot, MeasurementType.Length, UnitFamily.FPS, "ft", METERS_PER_FOOT, "foot", 1, 1, "ft");
	public static unit_info_data Inch => unit_info_data.create(KnownBaseUnitTypes.foot, MeasurementType.Length, UnitFamily.FPS, "in", METERS_PER_FOOT, "inch", 1, 12, "in");
	public static unit_info_data Yard => unit_info_data.create(KnownBaseUnitTypes.foot, MeasurementType.Length, UnitFamily.FPS, "yd", METERS_PER_FOOT, "yard", 3, 1, "yd");
}

static class MassVolumeDensityUnits
{
	public static unit_info_data[] All =>
	[
		NewtonsPerCubicMeter,
		KilogramsPerCubicMeter,
		PoundsPerCubicFoot
	];

	/// <summary>
	/// Each is a force unit divided by a cubic unit from VolumeUnits. The numerator is a force
	/// unit, so kg/m³ here divides kilogram-force, not mass, by cubic meters.
	/// </summary>
	public static unit_info_data NewtonsPerCubicMeter => unit_info_data.createQuotient(MeasurementType.MassVolumeDensity, "N/m³", UnitFamily.SI, ForceUnits.Newton, VolumeUnits.Meter, "newton-per-cubic-meter");
	public static unit_info_data KilogramsPerCubicMeter => unit_info_data.createQuotient(MeasurementType.MassVolumeDensity, "kg/m³", UnitFamily.SI, ForceUnits.Kilogram, VolumeUnits.Meter, "kilogram-per-cubic-meter");
	public static unit_info_data PoundsPerCubicFoot => unit_info_data.createQuotient(MeasurementType.MassVolumeDensity, "lb/ft³", UnitFamily.FPS, ForceUnits.Pound, VolumeUnits.Foot, "pound-per-cubic-foot");
}

static class MomentUnits
{
	public static unit_info_data[] All =>
	[
		NewtonMeter,
		KiloNewtonMeter,
		KilogramMeter,
		PoundInch,
		PoundFoot,
		KipFoot,
		KipInch
	];

	/// <summary>
	/// Moments are products of a force unit and a length unit; only KipFoot passes an extra
	/// trailing string.
	/// </summary>
	public static unit_info_data NewtonMeter => unit_info_data.createProduct(MeasurementType.Moment, "N-m", UnitFamily.SI, ForceUnits.Newton, LengthUnits.Meter, "newton-meter");
	public static unit_info_data KiloNewtonMeter => unit_info_data.createProduct(MeasurementType.Moment, "kN-m", UnitFamily.SI, ForceUnits.KiloNewton, LengthUnits.Meter, "kilonewton-meter");
	public static unit_info_data KilogramMeter => unit_info_data.createProduct(MeasurementType.Moment, "kg-m", UnitFamily.SI, ForceUnits.Kilogram, LengthUnits.Meter, "kilogram-meter");
	public static unit_info_data PoundFoot => unit_info_data.createProduct(MeasurementType.Moment, "lb-ft", UnitFamily.FPS, ForceUnits.Pound, LengthUnits.Foot, "pound-foot");
	public static unit_info_data PoundInch => unit_info_data.createProduct(MeasurementType.Moment, "lb-in", UnitFamily.FPS, ForceUnits.Pound, LengthUnits.Inch, "pound-inch");
	public static unit_info_data KipFoot => unit_info_data.createProduct(MeasurementType.Moment, "kip-ft", UnitFamily.FPS, ForceUnits.Kip, LengthUnits.Foot, "kilopound-foot", "kip-ft");
	public static unit_info_data KipInch => unit_info_data.createProduct(MeasurementType.Moment, "kip-in", UnitFamily.FPS, ForceUnits.Kip, LengthUnits.Inch, "kilopound-inch");
}
