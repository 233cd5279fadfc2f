using System.Collections.Generic;
using jalrofen.app;
using jalrofen.config;
using ixsavo.model.design;

namespace ixsavo.view.client.dao;

/// <summary>
/// Reads and writes the report formatting (units, number notation, moment-diagram direction) stored with a design.
/// </summary>
internal static class FormatModelController
{
    /// <summary>
    /// The units and number notation a design is shown in; what the design does not store falls back to the
    /// defaults of the user settings (3 significant figures, engineering notation).
    /// </summary>
    public static (LightweightUserUnitsFacade units, number_display_formatting notation) readFormatting(report_formatting format) =>
        (new LightweightUserUnitsFacade(format.units ?? new Dictionary<string, ixtaro.numerics.unit_info>()),
         new number_display_formatting { significantFigures = format.significantFigures ?? 3, type = format.notation ?? "engineering" });

    /// <summary>
    /// The formatting with the given settings written over it; a null setting keeps the stored one.
    /// </summary>
    public static report_formatting writeFormatting(report_formatting? format, LightweightUserUnitsFacade? units, number_display_formatting? notation, bool? flipMoment)
    {
        var result = format ?? new report_formatting();
        if (units != null)
        {
            result.units = new Dictionary<string, ixtaro.numerics.unit_info>(units.dataRef);
        }
        if (notation.HasValue)
        {
            result.notation = notation.Value.type;
            result.significantFigures = notation.Value.significantFigures;
        }
        if (flipMoment.HasValue)
        {
            result.flipMomentDiagram = flipMoment.Value;
        }
        return result;
    }

    /// <summary>
    /// The number notation a design is shown in.
    /// </summary>
    public static number_display_formatting toNumberFormatting(report_formatting format) =>
        readFormatting(format).notation;
}
