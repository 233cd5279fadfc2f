/*
 * Defines the pressure units as unit_info_data values, each carrying a reference conversion on the
 * pascal scale and the legacy ids that Units registers in its lookup tables. Every property is
 * expression-bodied, so each read builds a fresh value. The psi-based units take their factor from
 * force and length constants, and All gathers every unit for registration.
 */
using jalrofen.system;
using static jalrofen.config.UnitConfiguration;

namespace ixtaro.numerics
{
    static class PressureUnits
    {
        /// <summary>
        /// Pascals in one psi: kilograms per pound times newtons per kilogram gives newtons per
        /// pound, and dividing twice by meters per inch turns per square meter into per square
        /// inch; recomputed on every read.
        /// </summary>
        internal static RationalNumber PASCALS_PER_PSI => ForceUnits.KG_PER_POUND * ForceUnits.NEWTONS_PER_KILOGRAM / LengthUnits.METERS_PER_INCH / LengthUnits.METERS_PER_INCH;

        public static unit_info_data Pa => unit_info_data.create(
            KnownBaseUnitTypes.pascal,
            MeasurementType.Pressure,
            UnitFamily.SI,
            "Pa",
            new RationalNumber(1),
            "pascal",
            1,
            1,
            "pa");

        /// <summary>
        /// create multiplies the 1.0 conversion by 1000/1, giving a reference conversion of 1000,
        /// and records the base factor {pascal, p=1, a=1000, b=1}; Mpa and Gpa follow the same
        /// pattern.
        /// </summary>
        public static unit_info_data Kpa => unit_info_data.create(
            KnownBaseUnitTypes.pascal,
            MeasurementType.Pressure,
            UnitFamily.SI,
            "KPa",
            new RationalNumber(1.0),
            "kilopascal",
            1000,
            1,
            "kpa");

        public static unit_info_data Mpa => unit_info_data.create(
            KnownBaseUnitTypes.pascal,
            MeasurementType.Pressure,
            UnitFamily.SI,
            "MPa",
            new RationalNumber(1.0),
            "megapascal",
            1000000,
            1,
            "mpa");

        public static unit_info_data Gpa => unit_info_data.create(
            KnownBaseUnitTypes.pascal,
            MeasurementType.Pressure,
            UnitFamily.SI,
            "GPa",
            new RationalNumber(1.0),
            "gigapascal",
            1000000000,
            1,
            "gpa");

        public static unit_info_data Psi => unit_info_data.create(
            KnownBaseUnitTypes.psi,
            MeasurementType.Pressure,
            UnitFamily.FPS,
            "psi",
            PASCALS_PER_PSI,
            "pound-per-square-inch",
            1,
            1,
            "psi");

        /// <summary>
        /// Shares the psi base type with Psi; the 1000 numerator makes its reference conversion
        /// 1000 × PASCALS_PER_PSI and gives it a factor tuple distinct from Psi's.
        /// </summary>
        public static unit_info_data Ksi => unit_info_data.create(
            KnownBaseUnitTypes.psi,
            MeasurementType.Pressure,
            UnitFamily.FPS,
            "ksi",
            PASCALS_PER_PSI,
            "kilopound-per-square-inch",
            1000,
            1,
            "ksi");

        /// <summary>
        /// Both base parts are null, so the key gets no legacy factors and the conversion stays
        /// newtons-per-kilogram × 10,000, the number of square centimeters in a square meter; with
        /// no short id, maybeFindUnits matches it only by its long id.
        /// </summary>
        public static unit_info_data KgCm2 => unit_info_data.create(
           KnownBaseUnitTypes.pascal,
           MeasurementType.Pressure,
           UnitFamily.SI,
           "kg/cm²",
           ForceUnits.NEWTONS_PER_KILOGRAM * new RationalNumber(10000.0),
           "kilogram-per-square-centimeter",
           null,
           null);

        /// <summary>
        /// The cast selects the string overload of create for a null base type, so the key has no
        /// factors, hashes to 0 and is told apart from KgCm2 only by nameId; 1 N/mm² is 1e6 Pa
        /// because 1 mm² is 1e-6 m².
        /// </summary>
        public static unit_info_data Nmm2 => unit_info_data.create(
           baseType: (string?)null,
           MeasurementType.Pressure,
           UnitFamily.SI,
           "N/mm²",
           new RationalNumber(1e6),
           "newton-per-square-millimeter",
           null,
           null);

        /// <summary>
        /// Units builds a dictionary from this array, so every key must be distinct under
        /// unit_info.Equals.
        /// </summary>
        public static unit_info_data[] All => new []
        {
            Pa,
            Kpa,
            Mpa,
            Gpa,
            KgCm2,
            Nmm2,
            Psi,
            Ksi,
        };
    }
}
