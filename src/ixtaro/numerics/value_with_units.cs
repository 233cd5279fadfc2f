/*
 * Pairs a double with the units it is stored in and optional display units, and converts between
 * them. UserUnits is the display units when set and the stored units otherwise; ValueInUserUnits
 * and ValueInDefaultUnits convert on every read through convertUnits, which multiplies by
 * unit_info.multiplierTo. The copy methods return new values and leave the original untouched. The
 * extension class builds instances from doubles and NumericValues, and Units.InternalUnits
 * supplies the stored units when only a measurement type is given.
 */
using System;
using jalrofen.config;
using jalrofen.system;
using jalrofen.utils;
using Newtonsoft.Json;
using YamlDotNet.Serialization;

namespace ixtaro.numerics
{
    static class ValueWithUnitsExtensions
    {
        /// <see cref="value_with_units.value_with_units"/>
        public static value_with_units withUnitsOf(this NumericValue value, MeasurementType unitType)
        {
            return new value_with_units(value, unitType);
        }

        /// <see cref="value_with_units.value_with_units"/>
        public static value_with_units withUnitsOf(this double value, MeasurementType unitType)
        {
            return new value_with_units(value, unitType);
        }

        /// <summary>
        /// The number is stored in whatever units userUnits maps the semantic to, with no
        /// conversion and no display units.
        /// </summary>
        public static value_with_units withCustomUserUnitsOf(this double value, string semantic,
            LightweightUserUnitsFacade userUnits)
        {
            return new value_with_units(value, userUnits[semantic]);
        }

        /// <summary>
        /// The number is stored unconverted in the default units of vwu's stored units, and vwu's
        /// UserUnits become the display units.
        /// </summary>
        public static value_with_units withDisplayUnitsOf(this double valueInInternalUnits, value_with_units vwu)
        {
            return new value_with_units(valueInInternalUnits, vwu.units.getDefaultUnits(), vwu.UserUnits);
        }

        /// <summary>
        /// displayUnits both selects the default stored units and serves as the display units; the
        /// number is not converted.
        /// </summary>
        public static value_with_units withDisplayUnitsOf(this double valueInInternalUnits, unit_info displayUnits)
        {
            return new value_with_units(valueInInternalUnits, displayUnits.getDefaultUnits(), displayUnits);
        }

        /// <see cref="value_with_units.value_with_units"/>
        public static value_with_units withUnitsOf(this NumericValue value, unit_info unitInfo)
        {
            return new value_with_units(value, unitInfo);
        }

        /// <see cref="value_with_units.value_with_units"/>
        public static value_with_units withUnitsOf(this double value, unit_info unitInfo)
        {
            return new value_with_units(value, unitInfo);
        }

        /// <summary>
        /// The absolute value is taken in the stored units; stored and display units are kept.
        /// </summary>
        public static value_with_units abs(this value_with_units value)
        {
            return value.CopyWithValueOf(Math.Abs(value.value));
        }

        /// <summary> <see cref="DisplayUtils.valueInPreferredUnits"/> called on the value. </summary>
        public static string valueInPreferredUnits(this value_with_units value, string semantic, LightweightUserUnitsFacade userUnits,
            jalrofen.app.number_display_formatting notation, bool rounding = true, bool prefix = true, bool useShortForm = false)
        {
            return DisplayUtils.valueInPreferredUnits(value, semantic, userUnits, notation, rounding, prefix, useShortForm);
        }
    }

    struct value_with_units
    {
        public double value { get; set; }

        public unit_info units { get; set; }

        public unit_info? displayUnits { get; set; }

        [JsonIgnore, YamlIgnore] public unit_info UserUnits => displayUnits ?? units;
        [JsonIgnore, YamlIgnore] public double ValueInUserUnits => expressInUnits(UserUnits);
        [JsonIgnore, YamlIgnore] public double ValueInDefaultUnits => expressInUnits(units.getDefaultUnits());

        /// <summary>
        /// Zero in the internal units for the type, reached through the NumericValue constructor.
        /// </summary>
        public value_with_units(MeasurementType unitType) : this(0.pure(), unitType)
        {
        }

        /// <summary>
        /// Takes the unit list configured for the specified measurement type
        /// </summary>
        public value_with_units(double value, MeasurementType unitType)
            : this(value, Units.InternalUnits[unitType], null)
        {
        }


        public value_with_units(NumericValue value, unit_info units) : this(value.cleanValue(), units)
        {
        }

        public value_with_units(NumericValue value, MeasurementType unitType) : this(value.cleanValue(), unitType)
        {
        }

        [Obsolete]
        public value_with_units(double value, unit_info_data units) : this(value, units.key)
        {
        }

        public value_with_units(double value, unit_info units) : this(value, units, null)
        {
        }

        public value_with_units(double value, unit_info units, unit_info? displayUnits)
        {
            this.value = value;
            this.units = units;
            this.displayUnits = displayUnits;
        }

        public value_with_units(value_with_units src)
        {
            value = src.value;
            units = src.units;
            displayUnits = src.displayUnits;
        }

        /// <summary>
        /// Yields the value in the default units of the stored units rather than the raw stored
        /// number: if kPa defaulted to Pa, 2 stored in kPa would become 2000.
        /// </summary>
        public static implicit operator double(value_with_units self)
        {
            return self.ValueInDefaultUnits;
        }

        private static value_with_units losslessConvertToUserUnits(
            value_with_units val,
            String semantic,
            LightweightUserUnitsFacade unitSettings)
        {
            // Keys without registered data or type come back unchanged; otherwise only the display
            // units are replaced by the semantic's setting, and the stored value is untouched.
            if (val.UserUnits.data?.measurementType == null)
                return val;
            else
                return val.CopyWithDisplayUnitsOf(unitSettings[semantic]);
        }

        /// <summary>
        /// Usually called before a conversion to a string.
        /// </summary>
        public value_with_units losslessConvertToUserUnits(String semantic, LightweightUserUnitsFacade unitSettings)
        {
            return losslessConvertToUserUnits(this, semantic, unitSettings);
        }

        [Obsolete]
        public value_with_units Clone()
        {
            return new value_with_units(this);
        }

        /// <summary>
        /// It does not convert the stored value, it only sets the display units.
        /// </summary>
        public value_with_units ConvertUnits(unit_info targetUnits)
        {
            // Unlike CopyWithDisplayUnitsOf, this does not check that the target shares the stored
            // units' measurement type.
            unit_info? uinf = targetUnits;
            return new value_with_units(
                value,
                units,
                uinf);
        }

        /// <summary>
        /// Creates a new object containing a conversion of the unit originally stored in this object
        /// </summary>
        public value_with_units CopyWithNewUserUnits(LightweightUserUnitsFacade unitSettings, String semantic)
        {
            // Asks the settings for the units matching the current user units and semantic, then
            // applies them through CopyWithDisplayUnitsOf and its type check.
            var _1 = unitSettings.tryGetSettings(UserUnits, semantic);
            return CopyWithDisplayUnitsOf(_1);
        }

        public double expressInUnits(unit_info targetUnits)
        {
            return convertUnits(value, units, targetUnits);
        }

        [Obsolete]
        public double expressInUnits(unit_info_data targetUnits)
        {
            return expressInUnits(targetUnits.key);
        }

        public static double convertUnits(double src, unit_info srcUnits, unit_info dstUnits)
        {
            // Equal units return src without any registry lookup, so even unregistered keys
            // convert to themselves; otherwise the rational product is divided once: 2 in kPa to
            // Pa is (2/1)×(1000/1) = 2000.
            if (!srcUnits.Equals(dstUnits))
                return (new RationalNumber(src) * srcUnits.multiplierTo(dstUnits)).toDouble();
            return src;
        }

        public override string ToString()
        {
            // Produces "[<value in display units> <display units> | <value> <units> | <value in
            // default units> <default units>]", with the first section only when display units are
            // set.
            var a = "";
            if (displayUnits is {} userUnits)
                a = $"{expressInUnits(userUnits)} {userUnits} | ";
            return $"[{a}{value} {units} | {ValueInDefaultUnits} {units.getDefaultUnits()}]";
        }

        public value_with_units CopyWithDisplayUnitsOf(value_with_units target)
        {
            return CopyWithDisplayUnitsOf(target.UserUnits);
        }

        public value_with_units CopyWithDisplayUnitsOf(unit_info? displayUnits)
        {
            // A null argument clears the display units; a non-null one must match the stored
            // units' measurement type.
            if (displayUnits != null)
                Conditions.assert.equals(units.measurementType, displayUnits?.measurementType);
            return new value_with_units(this)
            {
                displayUnits = displayUnits
            };
        }

        public value_with_units CopyWithValueOf(double value)
        {
            return new value_with_units(this)
            {
                value = value
            };
        }

        /// <summary>
        /// Scales the stored value; stored and display units stay the same.
        /// </summary>
        public value_with_units mul(double mul)
        {
            return new value_with_units(this)
            {
                value = mul * value
            };
        }

        public value_with_units withSigFigs()
        {
            // Passes the value in user units and 3 to MathUtils.RoundSignificantFigures and stores
            // the result with the former user units as both stored and display units, so the
            // stored units change whenever display units were set.
            var userUnits = UserUnits;
            return new value_with_units(
                MathUtils.RoundSignificantFigures(ValueInUserUnits, 3),
                userUnits,
                userUnits);
        }
    }
}
