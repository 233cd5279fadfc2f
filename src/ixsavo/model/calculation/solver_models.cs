/*
 * Declares three mutable value types that carry beam-solver data. full_results holds the outputs
 * of a run alongside its input; minimal_beam_setup_model describes a beam's geometry, material,
 * loads, supports and limits; minimal_view_results keeps a smaller set of outputs. No methods link
 * them, so callers fill and read their members directly. Because they are structs, each is copied
 * on assignment, so a setter called on a copy leaves the original unchanged.
 */
using System;
using System.Collections.Generic;
using beamer.model.calculation;
using beamer.model.crosssection;
using beamer.model.render;
using frame.model.integration;
using jalrofen.vectors;
using ixtaro.numerics;
using ixsavo.limitchecks;
using ixsavo.model.design;
using ixsavo.model.design.loads;
using ixsavo.model.equations;
using ixsavo.model.limits;
using ixsavo.model.plots;
using ixsavo.model.solver;

#nullable enable

namespace ixsavo.model.calculation;

using computed_shape_props = ValueTuple<rasterized_path[], computed_shape_property_results>;

/// <summary>
/// Mixes public fields with private fields exposed through properties. Nothing is initialised, so
/// in a default instance reference-typed members such as spans and the equation arrays are null,
/// and nullable members have no value.
/// </summary>
struct full_results
{
    public solver_input? solverInput;

    solver_output_flags _outputFlags;

    Vector _bendingCurve;

    results_summary? _resultsSummary;

    bool _displayResults;

    span_description[] _spans;

    (equation_source, EquationPartition[])[] _equations;

    EquationPartition[] _flattenedEquations;

    shear_moment_deflection_plots _plots;

    public limit_plot_vectors? limitPlots;

    /// <summary>
    /// Uses the alias declared above, a pair of rasterized paths and computed shape-property
    /// results, or holds no value at all.
    /// </summary>
    public computed_shape_props? crossSection;
    public intermediate_stress_result_horizontal? intermediate_stress_result_horizontal;
    public intermediate_stress_result_vertical? intermediate_stress_result_vertical;

    public internal_stress_horizontal_plots? max_stress_plots_h;

    public max_internal_stress_vertical_plots? max_stress_plots_v;

    public (CrossSectionModel section, int n)? hlm;

    public load_ratios? loadRatios;
    public stress_ratios? stressRatios;

    /// <summary>
    /// The getters are marked readonly so they can be read through a readonly reference, such as an
    /// in parameter, without the compiler first copying the whole struct.
    /// </summary>
    public solver_output_flags outputFlags { readonly get => _outputFlags; set => _outputFlags = value; }

    public Vector bendingCurve { readonly get => _bendingCurve; set => _bendingCurve = value; }

    public results_summary? resultsSummary { readonly get => _resultsSummary; set => _resultsSummary = value; }

    public bool displayResults { readonly get => _displayResults; set => _displayResults = value; }

    public span_description[] spans { readonly get => _spans; set => _spans = value; }

    public (equation_source, EquationPartition[])[] equations { readonly get => _equations; set => _equations = value; }

    public EquationPartition[] flattenedEquations { readonly get => _flattenedEquations; set => _flattenedEquations = value; }

    public shear_moment_deflection_plots plots { readonly get => _plots; set => _plots = value; }

    private frame_beam_solver_integration? _frameBeam;

    public frame_beam_solver_integration? frameBeam { readonly get => _frameBeam; set => _frameBeam = value; }

    private tension_params _tension;

    public tension_params tension { readonly get => _tension; set => _tension = value; }

    private compression_params _compression;

    public compression_params compression { readonly get => _compression; set => _compression = value; }

    private flexure_params _flexure;

    public flexure_params flexure { readonly get => _flexure; set => _flexure = value; }

    private shear_params _shear;

    public shear_params shear { readonly get => _shear; set => _shear = value; }

    private section_properties _profile;

    public section_properties profile { readonly get => _profile; set => _profile = value; }
}

/// <summary>
/// These auto-properties have no defaults, so a default instance has null load and support arrays
/// and callers must set them before reading.
/// </summary>
struct minimal_beam_setup_model
{
    public value_with_units beamLength { get; set; }
    public value_with_units? beamAngle { get; set; }
    public geometry_model crossSection { get; set; }
    public material_model material { get; set; }
    public bool applyBeamWeight { get; set; }
    public double linearWeightDensity { get; set; }
    public LoadModel[] pointLoads { get; set; }
    public LoadModel[] maybeComputedLoads { get; set; }
    public LoadModelEx[] distributedLoads { get; set; }
    public ConstraintModel[] supports { get; set; }
    public limits_model limits { get; set; }
}

/// <summary>
/// hlm, bendingCurve and resultsSummary have the same types as in full_results, so they can be
/// assigned across directly. reactions is keyed by string and stays null until it is assigned.
/// </summary>
struct minimal_view_results
{
    public (CrossSectionModel section, int n)? hlm { get; set; }
    public Vector bendingCurve { get; set; }
    public results_summary? resultsSummary { get; set; }
    public Dictionary<string, constraint_results> reactions { get; set; }
}
