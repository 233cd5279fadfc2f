/*
 * Defines cubic volume units by raising length units to the third power through the exponent
 * overload of unit_info_data.create. That overload copies the length's family, triples the
 * exponent p of its single base factor and cubes its reference conversion. All lists the units for
 * registration in Units.
 */
using jalrofen.system;
using static jalrofen.config.UnitConfiguration;

namespace ixtaro.numerics
{
    static class VolumeUnits
    {
        /// <summary>
        /// The referenced length must carry exactly one legacy factor, which create asserts; a
        /// length conversion of n/d becomes n³/d³ here.
        /// </summary>
        public static unit_info_data Meter => unit_info_data.create(
            MeasurementType.Volume,
            "m³",
            LengthUnits.Meter,
            3,
            "meter-cubed",
            "m3");

        public static unit_info_data Centimeter => unit_info_data.create(
           MeasurementType.Volume,
           "cm³",
           LengthUnits.Centimeter,
           3,
           "centimeter-cubed",
           "cm3");

        public static unit_info_data Millimeter => unit_info_data.create(
           MeasurementType.Volume,
           "mm³",
           LengthUnits.Millimeter,
           3,
           "millimeter-cubed",
           "mm3");

        public static unit_info_data Inch => unit_info_data.create(
           MeasurementType.Volume,
           "in³",
           LengthUnits.Inch,
           3,
           "inch-cubed",
           "in3");

        public static unit_info_data Foot => unit_info_data.create(
           MeasurementType.Volume,
           "ft³",
           LengthUnits.Foot,
           3,
           "foot-cubed",
           "ft3");

        public static unit_info_data Yard => unit_info_data.create(
           MeasurementType.Volume,
           "yd³",
           LengthUnits.Yard,
           3,
           "yard-cubed",
           "yd3");

        public static unit_info_data[] All => new []
        {
            Millimeter,
            Centimeter,
            Meter,
            Inch,
            Foot,
            Yard
        };
    }
}
