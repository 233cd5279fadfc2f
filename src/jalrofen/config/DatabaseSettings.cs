/*
 * Holds the visual style and unit settings used when drawing and formatting values. stylesheet is
 * a set of optional style values; cascade merges two of them field by field, and the extension
 * methods layer a sub_theme's colours on top of an existing style. PersistedAppSettings holds user
 * options that can be saved, where null means the option was never set. LightweightUserUnitsFacade
 * resolves a unit for a semantic name, first from a user dictionary and then from the internal
 * units for that name's measurement type. UnitConfiguration maps measurement types to units, and
 * its factory fills in the default SI set.
 */
using System.Collections.Generic;
using jalrofen.core.config;
using Newtonsoft.Json.Linq;
using jalrofen.drawing;
using jalrofen.system;
using jalrofen.util;
using jalrofen.util.collections;
using jalrofen.view;
using ixtaro.numerics;
using jalrofen.util.logging;

namespace jalrofen.config;

/// <summary>
/// Every member is nullable or a reference, so null means "unset" and lets cascade fall through to
/// a fallback.
/// </summary>
internal struct stylesheet {

    public color? BackgroundColor;
    public color? ForegroundColor;
    public color? SoftForegroundColor;
    public Font Font;
    public Pen Border;
    public double? cornerRadius;

    /// <summary>
    /// Each field takes front's value when it is non-null and otherwise fallback's. A null argument
    /// counts as all fields unset. For example, if front has no background and fallback's is red,
    /// the result is red; if both are unset, the field stays null.
    /// </summary>
    public static stylesheet cascade(stylesheet? front, stylesheet? fallback) {

        stylesheet ret;
        color? bubbleColor = front?.BackgroundColor;
        color? softBubbleColor = bubbleColor ?? fallback?.BackgroundColor;
        ret.BackgroundColor = softBubbleColor;

        color? stroke = front?.ForegroundColor;
        color? textColor = stroke ?? fallback?.ForegroundColor;
        ret.ForegroundColor = textColor;

        color? stroke2 = front?.SoftForegroundColor;
        color? softTextColor = stroke2 ?? fallback?.SoftForegroundColor;
        ret.SoftForegroundColor = softTextColor;

        Font textFont = front?.Font ?? fallback?.Font;
        ret.Font = textFont;

        Pen borderPen = front?.Border ?? fallback?.Border;
        ret.Border = borderPen;

        double? cornerRadius = front?.cornerRadius;
        double? softCornerRadius = cornerRadius ?? fallback?.cornerRadius;
        ret.cornerRadius = softCornerRadius;

        return ret;
    }

    /// <summary>
    /// Only the three colours are set, and Font, Border and cornerRadius stay default. The soft
    /// foreground is the foreground blended with factor 0.2 against the background, with
    /// Transparent used when the theme has no background.
    /// </summary>
    public static stylesheet from(sub_theme theme) {
        stylesheet style = default;
        style.ForegroundColor = theme.foreground;
        style.BackgroundColor = theme.background;
        style.SoftForegroundColor = theme.foreground.blend(0.2, theme.background ?? colors.Transparent);
        return style;
    }
}

internal static class stylesheet_extensions {
    /// <summary>
    /// self has priority: fallback only fills fields that self leaves null.
    /// </summary>
    public static stylesheet coallesce(this stylesheet self, stylesheet fallback) {
        return stylesheet.cascade(self, fallback);
    }
    
    /// <summary>
    /// Builds a style that holds only the theme's foreground and background, then cascades it over
    /// self. The theme colours win, and self still supplies the soft foreground, font, border and
    /// radius. When prerenderBackground is given, the theme background (or Transparent if it has
    /// none) is passed through prerenderAlpha against it.
    /// </summary>
    public static stylesheet with(this stylesheet self, sub_theme theme, color? prerenderBackground = null) {
        stylesheet frontStyle = default;
        frontStyle.ForegroundColor = theme.foreground;
        frontStyle.BackgroundColor = prerenderBackground == null ? 
            theme.background :
            (theme.background ?? colors.Transparent).prerenderAlpha(prerenderBackground.Value);
        return frontStyle.coallesce(self);
    }
}

/// <summary>
/// userUnits starts as an empty dictionary; every other member stays null until it is set.
/// </summary>
internal class PersistedAppSettings {

    public Dictionary<string, unit_info> userUnits { get; set; } = new Dictionary<string, unit_info>();
    public string[]? enabledDatabases { get; set; }

    public int? significantFigures { get; set; }
    public string? notation { get; set; }
    public bool? flipMomentDiagram { get; set; }
}

/// <summary>
/// NOTE: PREVIOUSLY THIS CLASS WOULD RETURN NULL IF NO SETTING WAS FOUND. NOW IT RETURNS THE INTERNAL UNTIS IF A SETTING CANNOT BE FOUND.
/// </summary>
internal class LightweightUserUnitsFacade {

    /// <summary>
    /// This is the caller's dictionary, not a copy, so the indexer setter writes straight into it.
    /// </summary>
    internal readonly Dictionary<string, unit_info> dataRef;

    public LightweightUserUnitsFacade() : this(new Dictionary<string, unit_info>()) {
        
    }

    /// <summary>
    /// Wraps the dictionary without copying it, so changes made through the facade show in the
    /// original.
    /// </summary>
    public static implicit operator LightweightUserUnitsFacade(Dictionary<string, unit_info> self) {
        return new LightweightUserUnitsFacade(self);
    }

    public LightweightUserUnitsFacade(Dictionary<string, unit_info> dataRef) {
        this.dataRef = dataRef;
    }

    /// <summary>
    /// The getter resolves through tryGetSettings; the setter writes only the user dictionary and
    /// never the internal units.
    /// </summary>
    public unit_info this[string semantic] {
        get => tryGetSettings(semantic).Value;
        set => dataRef[semantic] = value;
    }

    /// <summary>
    /// Each access builds a new facade over a new empty dictionary, so writes to one result are not
    /// seen by the next.
    /// </summary>
    public static LightweightUserUnitsFacade _default => new LightweightUserUnitsFacade(new());

    /// <summary>
    /// Order of lookup: the user entry for the exact semantic name, then the internal unit for that
    /// name's measurement type.
    /// </summary>
    public unit_info? tryGetSettings(string semantic) {
        return
            dataRef.maybeGet(semantic) ??
            Units.InternalUnits.maybeGet(semantic.getMeasurementType());
    }

    /// <summary>
    /// src is returned only when both lookups give nothing.
    /// </summary>
    public unit_info tryGetSettings(unit_info src, string semantic) {
        return this.tryGetSettings(semantic) ?? src;
    }

    /// <summary>
    /// True only when the resolved unit has non-null data in the SI family; null data gives false.
    /// </summary>
    public bool metricLength() {
        var length = this["length"];
        return length.data?.Family == UnitFamily.SI;
    }

    /// <summary>
    /// Same test as metricLength, but for the "dimensions" entry.
    /// </summary>
    public bool metricDimensions() {
        var length = this["dimensions"];
        return length.data?.Family == UnitFamily.SI;
    }
}

internal class UnitConfiguration {

    readonly Dictionary<MeasurementType, unit_info> unitTypeToUnits = new Dictionary<MeasurementType, unit_info>();

    /// <summary>
    /// Uses the plain Dictionary indexer, so a type with no mapping throws KeyNotFoundException.
    /// </summary>
    public unit_info this[MeasurementType type] {
        get => this.unitTypeToUnits[type];
    }

    /// <summary>
    /// Gives the configured unit for src's measurement type. src itself comes back when it has no
    /// measurement type or when that type has no entry.
    /// </summary>
    public unit_info tryGetSettings(
        unit_info src
    ) {
        var measurementType = src.measurementType;
        return 
            measurementType is MeasurementType t &&
            unitTypeToUnits.TryGetValue(t, out var ret) ? ret :
            src;
    }

    public unit_info? maybeGet(MeasurementType measurementType) {
        return unitTypeToUnits.maybeGet(measurementType);
    }

    /// <summary>
    /// The collection initializer adds twelve entries to the dictionary already created by the
    /// field initializer; it does not replace that dictionary.
    /// </summary>
    public static UnitConfiguration createUsingDefaultInternalUnits() {
        return new UnitConfiguration() {
            unitTypeToUnits = {
                [MeasurementType.Length] = LengthUnits.Meter.key,
                [MeasurementType.Area] = AreaUnits.Meter.key,
                [MeasurementType.Volume] = VolumeUnits.Meter.key,
                [MeasurementType.Length6] = Length6Units.Meter.key,
                [MeasurementType.Force] = ForceUnits.Newton.key,
                [MeasurementType.ForceDensity] = ForceDensityUnits.NewtonPerMeter.key,
                [MeasurementType.Moment] = MomentUnits.NewtonMeter.key,
                [MeasurementType.Pressure] = PressureUnits.Pa.key,
                [MeasurementType.Inertia] = InertiaUnits.Meter.key,
                [MeasurementType.Angle] = AngleUnits.Radian.key,
                [MeasurementType.Dimensionless] = DimensionlessUnits.Dimensionless.key,
                [MeasurementType.MassVolumeDensity] = MassVolumeDensityUnits.NewtonsPerCubicMeter.key,
            }
        };
    }
}
