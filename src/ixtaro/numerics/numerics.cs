/*
 * Models units of measure: base_unit factors describe what a unit is made of, unit_info is the
 * small key stored with values and serialized, and unit_info_data is the registered definition
 * with display text, family and a rational reference conversion. Units builds its lookup tables
 * once in its static constructor from the per-type unit lists, and unit_info resolves its data
 * through those tables on every read. A conversion between two units divides their reference
 * conversions, so both must be registered and share a measurement type. RationalNumber keeps both
 * parts as doubles, so factors combine before a single final division.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using jalrofen.config;
using jalrofen.system;
using jalrofen.util.collections;
using jalrofen.utils;
using Newtonsoft.Json;
using YamlDotNet.Serialization;

namespace ixtaro.numerics
{
    /// <summary>
    /// One factor of a unit: p is multiplied by the exponent when a unit is raised to a power and
    /// negated for the divisor of a quotient, while a and b receive the base numerator and
    /// denominator passed to create.
    /// </summary>
    struct base_unit
    {
        public string type { get; set; }
        public int p { get; set; }
        public int a { get; set; }
        public int b { get; set; }
    }

    static class Units
    {
        /// <summary>
        /// Created first in the static constructor; value_with_units uses it to pick the internal
        /// units for a measurement type.
        /// </summary>
        internal static readonly UnitConfiguration InternalUnits;

        /// <summary>
        /// Per-type tables; maybeFindUnits scans only these, so units added through
        /// registerCustomUnit never appear here.
        /// </summary>
        static readonly Dictionary<MeasurementType, Dictionary<unit_info, unit_info_data>> measurementTypeToUnits;
        /// <summary>
        /// Keyed by unit_info, so lookups use its Equals and GetHashCode: when both keys have a
        /// nameId it decides, otherwise the factor tuples must match.
        /// </summary>
        static readonly Dictionary<unit_info, unit_info_data> equalityLookup;
        static readonly Dictionary<string, unit_info_data> nameIdLookup;

        static Units()
        {
            InternalUnits = UnitConfiguration.createUsingDefaultInternalUnits();
            measurementTypeToUnits = new Dictionary<MeasurementType, Dictionary<unit_info, unit_info_data>>();
            measurementTypeToUnits[MeasurementType.Angle] = asDict(AngleUnits.All);
            measurementTypeToUnits[MeasurementType.Area] = asDict(AreaUnits.All);
            measurementTypeToUnits[MeasurementType.ForceDensity] = asDict(ForceDensityUnits.All);
            measurementTypeToUnits[MeasurementType.Force] = asDict(ForceUnits.All);
            measurementTypeToUnits[MeasurementType.Inertia] = asDict(InertiaUnits.All);
            measurementTypeToUnits[MeasurementType.Length6] = asDict(Length6Units.All);
            measurementTypeToUnits[MeasurementType.Length] = asDict(LengthUnits.All);
            measurementTypeToUnits[MeasurementType.Moment] = asDict(MomentUnits.All);
            measurementTypeToUnits[MeasurementType.Pressure] = asDict(PressureUnits.All);
            measurementTypeToUnits[MeasurementType.Volume] = asDict(VolumeUnits.All);
            measurementTypeToUnits[MeasurementType.Dimensionless] = asDict(DimensionlessUnits.All);
            measurementTypeToUnits[MeasurementType.MassVolumeDensity] = asDict(MassVolumeDensityUnits.All);
            // Flattens all per-type tables into one; ToDictionary throws if any two units compare
            // equal, and an exception here surfaces as TypeInitializationException on first use of
            // Units.
            equalityLookup = measurementTypeToUnits.Values.flatMap(i => i.Values).ToDictionary(e => e.key, e => e);
            nameIdLookup = equalityLookup.map(a => (a.Key.nameId, a.Value)).toDictionary();
        }

        static Dictionary<unit_info, unit_info_data> asDict(unit_info_data[] units)
        {
            return units.ToDictionary(e => e.key);
        }

        /// <summary>
        /// Adds or replaces an entry in equalityLookup only; nameIdLookup and the per-type tables
        /// are left as they are.
        /// </summary>
        internal static void registerCustomUnit(unit_info_data unitInfoData)
        {
            equalityLookup[unitInfoData.key] = unitInfoData;
        }

        /// <summary>
        /// The nameId table is tried first. A probe without a nameId falls through to
        /// equalityLookup; a deserialized key carrying only factors {pascal, p=1, a=1000, b=1}
        /// matches Kpa by its factor tuple. Null when neither table has it.
        /// </summary>
        public static unit_info_data? maybeLoadUnits(unit_info unit)
        {
            if (unit.nameId != null && nameIdLookup.TryGetValue(unit.nameId, out var tmp))
                return tmp;

            if (equalityLookup.TryGetValue(unit, out var tmp2))
                return tmp2;

            return null;
        }

        /// <summary>
        /// Linear scan of the built-in tables comparing the string with each unit's short and long
        /// ids by case-sensitive ==, returning the first match's key: "kpa" or "kilopascal" yields
        /// the Kpa key. Null input or no match gives null.
        /// </summary>
        public static unit_info? maybeFindUnits(String? stringId)
        {
            if (stringId == null)
                return null;

            foreach (var pair in measurementTypeToUnits)
            foreach (var get in pair.Value)
            {
                var unitInfo = get.Value;
                if (unitInfo.legacyShortId == stringId || unitInfo.legacyLongId == stringId) return unitInfo.key;
            }

            return null;
        }
    }

    struct RationalNumber
    {
        public double numerator, denominator;

        public RationalNumber(double numerator) : this(numerator, 1)
        {
        }

        public RationalNumber(double numerator, double denominator)
        {
            this.numerator = numerator;
            this.denominator = denominator;
        }

        public static RationalNumber operator *(RationalNumber a, RationalNumber b)
        {
            return new RationalNumber(a.numerator * b.numerator,
                a.denominator * b.denominator);
        }

        /// <summary>
        /// Cross-multiplies: (a/b) / (c/d) = (a·d)/(b·c), so (1000/1) / (1/1) = 1000/1.
        /// </summary>
        public static RationalNumber operator /(RationalNumber a, RationalNumber b)
        {
            return new RationalNumber(a.numerator * b.denominator,
                a.denominator * b.numerator);
        }

        /// <summary>
        /// Raises both parts separately, so (2/3) to the power 3 becomes 8/27.
        /// </summary>
        public static RationalNumber pow(RationalNumber a, double x)
        {
            return new RationalNumber(System.Math.Pow(a.numerator, x), System.Math.Pow(a.denominator, x));
        }

        public double toDouble()
        {
            return numerator / denominator;
        }

        /// <summary>
        /// Builds both parts with NumericsExtensions.pure and divides them as NumericValue;
        /// toApprox does the same with approx.
        /// </summary>
        public NumericValue toPure()
        {
            return NumericsExtensions.pure(numerator) / NumericsExtensions.pure(denominator);
        }

        public NumericValue toApprox()
        {
            return NumericsExtensions.approx(numerator) / NumericsExtensions.approx(denominator);
        }
    }

    /// <summary>
    /// ReferenceConversion counts reference units in one of this unit, so converting between two
    /// units divides their factors; key is what values store and what the lookup tables are keyed
    /// on.
    /// </summary>
    struct unit_info_data
    {
        public unit_info key;
        public MeasurementType? measurementType;
        public UnitFamily? Family;
        public String? Display;
        public RationalNumber ReferenceConversion;
        public String? legacyLongId;
        public String? legacyShortId;

        /// <summary>
        /// Forwards to the string overload with the enum member's name, or with a null base type.
        /// </summary>
        public static unit_info_data create(KnownBaseUnitTypes? baseType,
            MeasurementType? measurementType,
            UnitFamily family,
            string display,
            // conversion factor, in whatever, to a base reference
            RationalNumber conversion,
            string legacyLongId,
            int? baseNumerator = 1,
            int? baseDenominator = 1,
            string? legacyShortId = null)
        {
            return create(baseType?.ToString(),
                measurementType,
                family,
                display,
                conversion,
                legacyLongId,
                baseNumerator,
                baseDenominator,
                legacyShortId
            );
        }

        public static unit_info_data create(String? baseType,
            MeasurementType? measurementType,
            UnitFamily family,
            string display,
            // conversion factor, in whatever, to a base reference
            RationalNumber conversion,
            string legacyLongId,
            int? baseNumerator = 1,
            int? baseDenominator = 1,
            string? legacyShortId = null)
        {
            unit_info_data result;

            result = new unit_info_data();
            // A single base factor with p=1 is recorded only when the base type and both base
            // parts are present; otherwise legacyFactors is null and the key's tuple is null.
            result.key = new unit_info
            {
                nameId = legacyLongId,
                measurementTypeHint = measurementType,
                legacyFactors = baseNumerator.HasValue && baseDenominator.HasValue && baseType != null
                    ? new[]
                    {
                        new base_unit
                            { type = baseType, p = 1, a = baseNumerator.Value, b = (int)baseDenominator.Value }
                    }
                    : null
            };
            result.measurementType = measurementType;
            result.Family = family;
            result.Display = display;
            // Scales the given conversion by baseNumerator/baseDenominator, treating null as 1:
            // Ksi gets PASCALS_PER_PSI × 1000/1, while KgCm2 keeps its conversion unchanged.
            result.ReferenceConversion = conversion * new RationalNumber(baseNumerator == null ? 1 : (int)baseNumerator,
                baseDenominator == null ? 1 : (int)baseDenominator);
            result.legacyLongId = legacyLongId;
            result.legacyShortId = legacyShortId;
            return result;
        }

        public static unit_info_data create(MeasurementType measurementType,
            string display,
            unit_info_data referencedUnits,
            int exponent,
            string legacyLongId,
            string? legacyShortId = null)
        {
            // Only single-factor units can be raised to a power. The factor keeps its type, a and
            // b while p is multiplied by the exponent, and pow raises the conversion: exponent 2
            // turns p=1 into p=2 and n/d into n²/d². Family comes from the referenced unit.
            jalrofen.system.Conditions.assert.equals(1, referencedUnits.key.legacyFactors.Length);
            return new unit_info_data
            {
                key = new unit_info
                {
                    nameId = legacyLongId,
                    measurementTypeHint = measurementType,
                    legacyFactors = referencedUnits.key.legacyFactors.Select(bu =>
                        new base_unit { type = bu.type, p = bu.p * exponent, a = bu.a, b = bu.b }).ToArray()
                },
                measurementType = measurementType,
                Family = referencedUnits.Family,
                Display = display,
                ReferenceConversion = RationalNumber.pow(referencedUnits.ReferenceConversion, exponent),
                legacyLongId = legacyLongId,
                legacyShortId = legacyShortId
            };
        }

        public static unit_info_data createQuotient(
            MeasurementType measurementType,
            string display,
            UnitFamily family,
            unit_info_data referencedUnits, unit_info_data referencedUnits2,
            string legacyLongId,
            string? legacyShortId = null)
        {
            // Both inputs must have one factor. The divisor's factor keeps its type, a and b with
            // p negated, so force over length yields factors with p=1 and p=-1, and the conversion
            // is the first unit's divided by the second's.
            jalrofen.system.Conditions.assert.equals(1, referencedUnits.key.legacyFactors.Length);
            jalrofen.system.Conditions.assert.equals(1, referencedUnits2.key.legacyFactors.Length);
            return new unit_info_data
            {
                key = new unit_info
                {
                    nameId = legacyLongId,
                    measurementTypeHint = measurementType,
                    legacyFactors = new[]
                    {
                        referencedUnits.key.legacyFactors[0],
                        multiplyExponents(referencedUnits2.key.legacyFactors[0], -1)
                    }
                },
                measurementType = measurementType,
                Family = family,
                Display = display,
                ReferenceConversion = referencedUnits.ReferenceConversion / referencedUnits2.ReferenceConversion,
                legacyLongId = legacyLongId,
                legacyShortId = legacyShortId
            };
        }

        public static unit_info_data createProduct(
            MeasurementType measurementType,
            string display,
            UnitFamily family,
            unit_info_data referencedUnits, unit_info_data referencedUnits2,
            string legacyLongId,
            string? legacyShortId = null)
        {
            // Joins the two single factors unchanged and multiplies the conversions; the order of
            // factors does not affect equality because _generateTuple sorts two factors by type.
            jalrofen.system.Conditions.assert.equals(1, referencedUnits.key.legacyFactors.Length);
            jalrofen.system.Conditions.assert.equals(1, referencedUnits2.key.legacyFactors.Length);
            return new unit_info_data
            {
                key = new unit_info
                {
                    nameId = legacyLongId,
                    measurementTypeHint = measurementType,
                    legacyFactors = new[] { referencedUnits.key.legacyFactors[0], referencedUnits2.key.legacyFactors[0] }
                },
                measurementType = measurementType,
                Family = family,
                Display = display,
                ReferenceConversion = referencedUnits.ReferenceConversion * referencedUnits2.ReferenceConversion,
                legacyLongId = legacyLongId,
                legacyShortId = legacyShortId
            };
        }

        private static base_unit multiplyExponents(base_unit info, int mult)
        {
            return new base_unit { type = info.type, p = mult * info.p, a = info.a, b = info.b };
        }

        /// <summary>
        /// Tags the number with u's key as its stored units; no conversion happens.
        /// </summary>
        public static value_with_units operator *(double value, unit_info_data u)
        {
            return new value_with_units(value, u.key);
        }

        /// <summary>
        /// Treats value as being in the internal units for u's measurement type and returns it in
        /// u: if the internal pressure unit were Pa, 2000 / Kpa would give 2. A null
        /// measurementType makes .Value throw InvalidOperationException.
        /// </summary>
        public static double operator /(double value, unit_info_data u)
        {
            return new value_with_units(value, u.measurementType!.Value).expressInUnits(u);
        }
    }

    /// <summary>
    /// Only nameId and factors are serialized; legacyFactors, the hint and the cached tuple are
    /// ignored by JSON and YAML, so a deserialized key resolves through its nameId or its factors.
    /// </summary>
    struct unit_info
    {
        [JsonIgnore] [YamlIgnore] private ITuple? _cachedTuple;
        [JsonIgnore] [YamlIgnore] public MeasurementType? measurementTypeHint;
        public string? nameId { readonly get; set; }
        [JsonIgnore, YamlIgnore] internal base_unit[]? legacyFactors;
        [ObsoleteAttribute] public base_unit[]? factors { readonly get; set; }
        
        /// <summary>
        /// Looked up through Units.maybeLoadUnits on every read, so it is null for unregistered
        /// keys and sees later registerCustomUnit calls.
        /// </summary>
        [JsonIgnore]
        [YamlIgnore]
        public unit_info_data? data => Units.maybeLoadUnits(this);

        /// <summary>
        /// The hint set at creation wins; otherwise the registered type is used, and null results
        /// when neither exists.
        /// </summary>
        [JsonIgnore]
        [YamlIgnore]
        public MeasurementType? measurementType => measurementTypeHint ?? data?.measurementType;

        public String getDisplay()
        {
            return data?.Display ?? "?";
        }

        /// <summary>
        /// Returns f such that value in dst = value in this × f; multiplierFrom swaps the roles.
        /// </summary>
        public RationalNumber multiplierTo(unit_info dst)
        {
            return getConversionFactor(this, dst);
        }

        public RationalNumber multiplierFrom(unit_info src)
        {
            return getConversionFactor(src, this);
        }

        public static value_with_units operator *(double value, unit_info u)
        {
            return new value_with_units(value, u);
        }

        /// <summary>
        /// With a known measurement type the value is taken as being in the internal units and u
        /// becomes only the display units, which CopyWithDisplayUnitsOf checks for a matching type;
        /// without one the value is stored directly in u.
        /// </summary>
        public static value_with_units operator /(double value, unit_info u)
        {
            return u.measurementType == null
                ? new value_with_units(value, u)
                : new value_with_units(value, u.measurementType.Value).CopyWithDisplayUnitsOf(u);
        }

        public override string ToString()
        {
            return getDisplay();
        }

        public override bool Equals(object? obj)
        {
            if (obj is not unit_info i) return false;

            // When both sides have a nameId it alone decides. Otherwise the factor tuples are
            // compared, and two keys that both lack factors are equal because object.Equals(null,
            // null) is true.
            if (nameId != null && i.nameId != null) return nameId == i.nameId;
            return Equals(asTuple(), i.asTuple());
        }

        public override int GetHashCode()
        {
            // Hashes only the factor tuple, never the nameId, so all keys without factors hash to
            // 0 and dictionaries separate them through Equals.
            return asTuple()?.GetHashCode() ?? 0;
        }

        /// <summary>
        /// Convert this instance to a tuple so that it can be hashed and compared separately from the user-defined unit names
        /// </summary>
        private ITuple? asTuple()
        {
            // The tuple is stored in _cachedTuple on the instance the call runs on.
            return _cachedTuple ??= _generateTuple();
        }

        private ITuple? _generateTuple()
        {
            // Serialized factors take precedence over legacyFactors.
            var fac = factors ?? legacyFactors;
            if (fac == null)
                return null;
            switch (fac.Length)
            {
                case 1:
                    return new Tuple<base_unit>(fac[0]);
                case 2:
                    // Two factors are ordered by type, compared ordinally and ignoring case, so
                    // force·length and length·force give the same tuple; base_unit's default
                    // struct equality then compares type, p, a and b.
                    if (string.Compare(fac[0].type, fac[1].type, StringComparison.OrdinalIgnoreCase) >= 0)
                        return new Tuple<base_unit, base_unit>(fac[1], fac[0]);
                    else
                        return new Tuple<base_unit, base_unit>(fac[0], fac[1]);
                // Any other count, an empty array included, goes to the assertion.
                default:
                    return Conditions.assert.thisNeverReturns<ITuple>("This never happens, seriously.", "ui-at-80");
            }
        }

        /// <summary>
        /// Gets default units from the internal unit list
        /// </summary>
        public unit_info getDefaultUnits()
        {
            return Units.InternalUnits.tryGetSettings(this);
        }

        private static RationalNumber getConversionFactor(unit_info _src, unit_info _dst)
        {
            // Both units must resolve to registered data with the same measurement type. The
            // result is src.ReferenceConversion / dst.ReferenceConversion: psi to Pa gives
            // PASCALS_PER_PSI / 1, and kPa to Pa gives 1000/1.
            var srcData = _src.data;
            var dstData = _dst.data;
            Conditions.assert.isSet(srcData, "Nullable value is not set.", "c-gc-22");
            Conditions.assert.isSet(dstData, "Nullable value is not set.", "c-gc-23");
            var src = srcData!.Value;
            var dst = dstData!.Value;
            Conditions.assert.equals(src.measurementType, dst.measurementType, "Conversion between incompatible types", 0, "conv-gc");
            return src.ReferenceConversion / dst.ReferenceConversion;
        }
    }
}
