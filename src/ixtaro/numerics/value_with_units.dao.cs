/*
 * Serializable form of a measured value: a decimal amount, the name id of the units it is stored
 * in and optional display units. Implicit operators convert to and from value_with_units, and
 * loadUnits looks the stored units up by name each time they are needed. Display units only affect
 * presentation; value always stays in units, and ValueInUserUnits and ValueInDefaultUnits convert
 * on read. Copy methods return new instances and leave the receiver unchanged.
 */
using System;
using jalrofen.system;
using jalrofen.util.logging;
using jalrofen.config;
using Newtonsoft.Json;
using YamlDotNet.Serialization;
using static jalrofen.system.Conditions;

namespace ixtaro.numerics;

internal struct value_with_units_dao
{
    public decimal                value        { get; set; }
    public string                 units        { get; set; }
    public unit_info?             displayUnits { get; set; }

    /// <summary>
    /// Falls back to the stored units when no display units are set.
    /// </summary>
    [JsonIgnore][YamlIgnore] public unit_info UserUnits         => displayUnits ?? loadUnits();
    [JsonIgnore][YamlIgnore] public double    ValueInUserUnits  => expressInUnits(UserUnits);
    [JsonIgnore][YamlIgnore] public double    ValueInDefaultUnits => expressInUnits(loadUnits().getDefaultUnits());

    public static implicit operator value_with_units_dao(value_with_units src) => new(src);
    /// <summary>
    /// The decimal amount is cast to double here, so precision beyond a double is lost.
    /// </summary>
    public static implicit operator value_with_units(value_with_units_dao src) => new((double)src.value, src.loadUnits(), src.displayUnits);

    public value_with_units_dao(MeasurementType unitType) : this(NumericsExtensions.pure(0), unitType) { }
    public value_with_units_dao(decimal value, MeasurementType unitType) : this(value, Units.InternalUnits[unitType]) { }
    /// <summary>
    /// cleanValue drops the error bound and stores values within it as 0; the decimal cast throws
    /// OverflowException for NaN, infinities or magnitudes outside decimal's range.
    /// </summary>
    public value_with_units_dao(NumericValue value, unit_info units) : this((decimal)value.cleanValue(), units) { }
    public value_with_units_dao(NumericValue value, MeasurementType unitType) : this((decimal)value.cleanValue(), unitType) { }
    public value_with_units_dao(decimal value, unit_info units) : this(value, units, null) { }

    public value_with_units_dao(decimal value, unit_info units, unit_info? displayUnits)
    {
        this.value = value;
        this.units = units.nameId;
        this.displayUnits = displayUnits;
    }

    public value_with_units_dao(decimal value, string units, unit_info? displayUnits)
    {
        this.value = value;
        this.units = units;
        this.displayUnits = displayUnits;
    }

    public value_with_units_dao(value_with_units src)
    {
        value = (decimal)src.value;
        units = src.units.nameId;
        displayUnits = src.displayUnits;
    }

    public value_with_units_dao(value_with_units_dao src)
    {
        value = src.value;
        units = src.units;
        displayUnits = src.displayUnits;
    }

    #region Lossless conversion
    private static value_with_units_dao losslessConvertToUserUnits(value_with_units_dao val, string semantic, LightweightUserUnitsFacade unitSettings) =>
        val.UserUnits.data?.measurementType is {} ? val.CopyWithDisplayUnitsOf(unitSettings[semantic]) : val;
    public value_with_units_dao losslessConvertToUserUnits(string semantic, LightweightUserUnitsFacade unitSettings) => losslessConvertToUserUnits(this, semantic, unitSettings);
    #endregion

    #region Copy-methods, conversions, unit management and parsing
    [Obsolete] public value_with_units_dao Clone() => new(this);
    /// <summary>
    /// Only the display units change; value and units stay as they are, so no arithmetic happens.
    /// </summary>
    public value_with_units_dao ConvertUnits(unit_info targetUnits) => new(value, units, new unit_info?(targetUnits));
    public value_with_units_dao CopyWithNewUserUnits(LightweightUserUnitsFacade unitSettings, string semantic) => CopyWithDisplayUnitsOf(unitSettings.tryGetSettings(UserUnits, semantic));
    public double expressInUnits(unit_info targetUnits) => convertUnits((double)value, loadUnits(), targetUnits);
    [Obsolete] public double expressInUnits(unit_info_data targetUnits) => expressInUnits(targetUnits.key);

    /// <summary>
    /// Converts units <b>exactly</b>.
    /// </summary>
    /// <param name="src">value to convert</param>
    /// <param name="srcUnits">units to convert from</param>
    /// <param name="dstUnits">units to convert to</param>
    public static double convertUnits(double src, unit_info srcUnits, unit_info dstUnits)
    {
        // Equal units skip the RationalNumber step and return src as given.
        if (!srcUnits.Equals(dstUnits))
        {
            var multiplier = srcUnits.multiplierTo(dstUnits);
            return (new RationalNumber(src) * multiplier).toDouble();
        }
        return src;
    }

    public override string ToString()
    {
        var userUnitsDesc = "";
        if (displayUnits is {} unit) userUnitsDesc = $"{expressInUnits(unit)} {unit} | ";
        return $"[{userUnitsDesc}{value} {units} | {ValueInDefaultUnits} {loadUnits().getDefaultUnits()}]";
    }

    public value_with_units_dao CopyWithDisplayUnitsOf(value_with_units target) => CopyWithDisplayUnitsOf(new unit_info?(target.UserUnits));

    public value_with_units_dao CopyWithDisplayUnitsOf(unit_info? displayUnits)
    {
        // A non-null target must measure the same quantity as the stored units; passing null
        // clears the display units.
        if (displayUnits is {} )
            assert.equals(loadUnits().measurementType, displayUnits?.measurementType);

        return new value_with_units_dao(this) { displayUnits = displayUnits };
    }

    public value_with_units_dao CopyWithValueOf(decimal value) => new(this) { value = value };
    /// <summary>
    /// Scales the amount in the stored units and keeps both units and display units.
    /// </summary>
    public value_with_units_dao mul(decimal mul) => new(this) { value = mul * value };
    #endregion

    private unit_info loadUnits() => Units.maybeFindUnits(units).Value;
}
