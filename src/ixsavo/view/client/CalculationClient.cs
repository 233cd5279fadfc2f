/*
 * Forwards the screens' calculation requests to the calculation services with every argument
 * unchanged. The editor's full update and the card preview go to ViewCalculationBackend, and the
 * two rulers go to their own services. Section properties go to DesignCalculation, while shape and
 * material trials go to EvaluateShapeService.
 */
using beamer.model.calculation;
using beamer.model.material;
using beamer.model.render;
using beamer.model.shape;
using frame.model.@file;
using frame.model.integration;
using ixsavo.calculation;
using ixsavo.model.calculation;
using ixsavo.model.design;
using ixsavo.model.equations;
using ixsavo.model.limitchecks;
using ixsavo.model.material;
using ixsavo.model.plots;
using ixsavo.model.solver;
using ixsavo.view.design.controller;
using ixtaro.numerics;
using jalrofen.config;

namespace ixsavo.view.client;

/// <summary>
/// The screens' door to the calculations: the editor's full update and its rulers, a design card's preview,
/// a section's properties, and a shape's or a material's check ratios in a design.
/// </summary>
internal static class CalculationClient
{
    /// <summary>
    /// horizontalPointsOfInterest pairs one value with an array of values; it is passed to the
    /// backend's editor update together with the vertical point.
    /// </summary>
    public static full_computation_update runFullComputation(BeamAnalysisFile design, PersistedCrossSectionModel maybeCrossSectionModel, FrameViewModel frame, NumericValue? verticalPointOfInterest, (NumericValue, NumericValue[]) horizontalPointsOfInterest, LightweightUserUnitsFacade units)
    {
        return ViewCalculationBackend.calculateEditorUpdate(design, maybeCrossSectionModel, frame, verticalPointOfInterest, horizontalPointsOfInterest, units);
    }

    /// <summary>
    /// The solver input, both intermediate stress results and the frame-beam integration may be
    /// null and are passed on as given.
    /// </summary>
    public static horizontal_pointer_results computeHorizontalRuler(solver_input? solverInput, (equation_source, EquationPartition[])[] equations, (NumericValue, NumericValue[]) pointsOfInterest, intermediate_stress_result_horizontal? intermediate_stress_h, intermediate_stress_result_vertical? intermediate_stress_v, frame_beam_solver_integration? frameBeam)
    {
        return HorizontalRulerService.computeHorizontalRuler(solverInput, equations, pointsOfInterest, intermediate_stress_h, intermediate_stress_v, frameBeam);
    }

    /// <summary>
    /// Returns null when VerticalRulerService gives no result; the model pairs rasterized paths
    /// with the computed shape property results.
    /// </summary>
    public static vertical_pointer_results? computeVerticalRuler(shear_moment_deflection_plots resultant_plot_values_at_x, (rasterized_path[], computed_shape_property_results) model, NumericValue yAxisValue, minimal_beam_setup_model beamModel)
    {
        return VerticalRulerService.computeVerticalRuler(resultant_plot_values_at_x, model, yAxisValue, beamModel);
    }

    /// <summary>
    /// Gives the smaller result set used for a design card preview, from the setup, its section and
    /// the user's units.
    /// </summary>
    public static minimal_view_results solveForCardView(minimal_beam_setup_model design, PersistedCrossSectionModel maybeCrossSectionModel, LightweightUserUnitsFacade units)
    {
        return ViewCalculationBackend.calculateCardPreview(design, maybeCrossSectionModel, units);
    }

    /// <summary>
    /// Returns null when DesignCalculation gives no section properties; the custom cross-section
    /// may be null.
    /// </summary>
    public static section_properties? createProfile(material_model material, geometry_model crossSection, PersistedCrossSectionModel? maybeCustomCrossSection)
    {
        return DesignCalculation.createProfile(material, crossSection, maybeCustomCrossSection);
    }

    /// <summary>
    /// Gives the check percentages for testShape in the given design; the frame may be null, and
    /// enableSolver is passed through.
    /// </summary>
    public static check_percentages evaluateShape(ShapeInfo testShape, BeamAnalysisFile doNotMutate, FrameViewModel? maybeFrame, bool enableSolver)
    {
        return EvaluateShapeService.evaluateShape(testShape, doNotMutate, maybeFrame, enableSolver);
    }

    /// <summary>
    /// Returns, in this order, the material built from the record, its strength lookup and the
    /// resulting check percentages.
    /// </summary>
    public static (material_model, material_strength_lookup, check_percentages) evaluateMaterial(BeamAnalysisFile session, PersistedCrossSectionModel? crossSection, material_db_record record, LightweightUserUnitsFacade userUnits, FrameViewModel? frame, bool applyMinimumStrain)
    {
        return EvaluateShapeService.evaluateMaterial(session, crossSection, record, userUnits, frame, applyMinimumStrain);
    }
}
