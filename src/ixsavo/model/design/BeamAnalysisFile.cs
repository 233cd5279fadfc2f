using System.Collections.Generic;
using ixtaro.numerics;
using ixsavo.model.design.loads;

namespace ixsavo.model.design;

/// <summary>
/// A stored beam design: the beam's setup (length, angle, section, material, loads, supports, limits), its
/// title, description and notes, its report formatting, whether it is a reusable template and whether the
/// user deleted it.
/// </summary>
internal class BeamAnalysisFile : BeamAnalysisModel {
    public string version { get; set; }
    public string id { get; set; }
    public string revision { get; set; }
    public string previous { get; set; }
    public long createdOn { get; set; }
    public long updatedOn { get; set; }

    public string title { get; set; }
    public string description { get; set; }
    public string notes { get; set; }
    /// <summary>
    /// A struct held by value, so null means the design has no report formatting set.
    /// </summary>
    public report_formatting? format { get; set; }
    /// <summary> The units of designs written before <see cref="format"/>; migrated into format.units. </summary>
    public Dictionary<string, unit_info> preferredUnits { get; set; }
    public bool isReusable { get; set; }
    public bool isDeleted { get; set; }

    public value_with_units? beamLength { get; set; }
    public value_with_units? beamAngle { get; set; }
    public geometry_model crossSection { get; set; }
    public material_model material { get; set; }
    /// <summary>
    /// These sets start empty, so a new design has no loads or supports rather than null sets.
    /// </summary>
    public HashSet<LoadModel> pointLoads { get; set; } = new();
    public HashSet<LoadModelEx> distributedLoads { get; set; } = new();
    public HashSet<ConstraintModel> supports { get; set; } = new();
    /// <summary>
    /// Whether the beam's own weight counts as a load.
    /// </summary>
    public bool applyBeamWeight { get; set; }
    /// <summary>
    /// Null fields here fall back to the checks' defaults, e.g. a flexure safety factor of 1.67.
    /// </summary>
    public limits_model limits { get; set; }
}
