/*
 * Declares data-only shapes for a stored design: a material reference, a cross-section record with
 * identity and revision strings, numeric timestamps, drawing paths, unit hints and optional radii
 * and flange slope, plus report formatting options. None of them has methods, so no call order
 * applies.
 */
using System;
using System.Collections.Generic;
using ixtaro;
using ixtaro.numerics;
using ixsavo.model.design.loads;
namespace ixsavo.model.design;

internal struct material_reference {
    public string id { get; set; }
    /// <summary>
    /// Marked obsolete, so any code still reading or writing it gets a compiler warning.
    /// </summary>
    [System.Obsolete] public string nameKey { get; set; }
    public bool? autoSelected { get; set; }
}

internal class PersistedCrossSectionModel : PersistedModel {
    public const string currentVersion = "1.2";

    public string version { get; set; }

    public string id { get; set; }
    public string revision { get; set; }
    public string previous { get; set; }

    public long createdOn { get; set; }
    public long updatedOn { get; set; }

    public string renderHint { get; set; }
    /// <summary>
    /// Three nesting levels of doubles; nothing here enforces a shape, so inner arrays may differ
    /// in length.
    /// </summary>
    public double[][][] paths { get; set; }
    public Dictionary<string, unit_info> unitHints { get; set; }

    public value_with_units? rootRadius { get; set; }
    public value_with_units? toeRadius { get; set; }
    public double? flangeSlope { get; set; }
}

internal struct report_formatting {
    public Dictionary<string, unit_info> units { get; set; }
    public string notation { get; set; }
    public int? significantFigures { get; set; }
    public bool? flipMomentDiagram { get; set; }
}
