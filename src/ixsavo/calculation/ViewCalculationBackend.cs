/*
 * Turns a beam design into the result bundles that the views display. calculateEditorUpdate can
 * first solve the surrounding frame. It folds the solved length, angle and reactions into the
 * design through merge, runs the full design-situation calculation, and derives horizontal and
 * vertical ruler results from its partitions. calculateCardPreview and _evaluate run the same
 * calculation in fast mode. The first keeps a few plots and the reactions; the second reduces
 * every demand/capacity ratio to one overall maximum. Reactions are converted to the caller's
 * units through ConstraintResults.transform.
 */
using System;
using limitstate;
using beamer.model.render;
using jalrofen.util.logging;
using ixsavo.common;
using ixsavo.common.dao;
using ixsavo.framebeam;
using ixsavo.limitchecks;
using ixsavo.model.calculation;
using ixsavo.model.design;
using ixsavo.model.design.loads;
using ixsavo.model.equations;
using ixsavo.model.limitchecks;
using ixsavo.model.solver;
using ixsavo.view.design.controller;
using ixsavo.view.min;
using ixsavo.view.min.diagrams.model;
using ixtaro.numerics;
using beamer.model.crosssection;
using jalrofen.config;
using frame.model.@file;
using frame.model.integration;
using jalrofen.util.collections;

namespace ixsavo.calculation
{
    class ViewCalculationBackend
    {
        /// <summary>
        /// Executes all calculations based on the updated design.
        /// Returns the update; flags a fatal error when the frame could not be solved.
        /// </summary>
        public static full_computation_update calculateEditorUpdate(BeamAnalysisFile design, PersistedCrossSectionModel maybeCrossSectionModel, FrameViewModel frame, NumericValue? verticalPointOfInterest, (NumericValue, NumericValue[]) horizontalPointsOfInterest, LightweightUserUnitsFacade units)
        {

            // uses the given boundary conditions and the std analysis load patterns to determine constraint loads on frame beams
            var result = frame is not null ? FrameBeamHelper.solveExternalFrame(frame, design, maybeCrossSectionModel) : null;
            // When a frame is given but cannot be solved, the returned update carries only the
            // fatalError flag, and input, rulers and load situations stay unset, so consumers must
            // check the flag before reading the rest.
            if (frame is not null && result is null) return new full_computation_update() { fullResults = new full_results() { outputFlags = new solver_output_flags() { fatalError = true } } };
            // With no frame, result is null and merge applies no overrides; with a frame, the
            // solved beam length, angle and reactions replace the design's own.
            var _design = merge(design, result);

            // Full, non-fast mode; the frame solution, when present, is passed on so frame beams
            // use the solved constraint loads.
            var (partitions, internal_output, combinationResults) = DesignSituations.calculateAll(_design, maybeCrossSectionModel, fast: false, isFrameBeam: frame is not null, result?.solution);
            var solver_input = partitions.solverInput;
            // Missing equation partitions become an empty array, so the horizontal ruler always
            // receives a non-null sequence.
            var equations = partitions.equations ?? Array.Empty<(equation_source, EquationPartition[])>();

            // optional crosssection model, so we should not calculate this if it does not exist
            //horizontal ruler
            var res2 = HorizontalRulerService.computeHorizontalRuler(solver_input, equations, horizontalPointsOfInterest, partitions.intermediate_stress_result_horizontal, partitions.intermediate_stress_result_vertical, result?.solution);
            // vertical ruler
            var res1 = partitions.crossSection.flatMap(crossSection => verticalPointOfInterest.flatMap(pt => VerticalRulerService.computeVerticalRuler(res2.resultant_plot_values.Item1, crossSection, pt, _design)));

            var ruler = new ruler_results() { horizontal_pointer_results = res2, vertical_pointer_results = res1 };

            // Create new update and return it
            return new()
            {
                input = _design,
                fullResults = partitions,
                rulerResults = ruler,
                loadSituations = combinationResults,
                // primarily until external solving for frame model 
                additionalLoads = result?.reactions,
                reactions = internal_output is not null ? ConstraintResults.transform(internal_output.Value, units) : null,

            };
        }

        /// <summary>
        /// With frame properties, shallowCopy receives the solved beam length, beam angle and
        /// reactions as overrides; without them it is called with no overrides.
        /// </summary>
        public static minimal_beam_setup_model merge(BeamAnalysisFile design, frame_beam_computed_props? props)
        {
            if (props is null) return design.shallowCopy();

            return design.shallowCopy(props.Value.beamLength, props.Value.beamAngle, props.Value.reactions);
        }

        public static minimal_view_results calculateCardPreview(minimal_beam_setup_model design, PersistedCrossSectionModel maybeCrossSectionModel, LightweightUserUnitsFacade units)
        {
            // NOTE: in this case we ignore horizontal ruler evaluation since they don't exist for card selection connections
            // == load results ==
            var (partitions, defl, _) = DesignSituations.calculateAll(design, maybeCrossSectionModel, fast: true, isFrameBeam: false, null);

            // Reactions are converted to user units only when the calculation returned internal
            // output; otherwise the preview carries null reactions.
            var inputs = defl is not null ? ConstraintResults.transform(defl.Value, units) : null;

            // represents a minimal set of results to be displayed on the card preview
            return new minimal_view_results()
            {
                bendingCurve = partitions.bendingCurve,
                hlm = partitions.hlm,
                reactions = inputs,
                resultsSummary = partitions.resultsSummary,
            };
        }

        public static check_percentages _evaluate(minimal_beam_setup_model design, PersistedCrossSectionModel maybeSection, bool isFrameBeam, frame_beam_solver_integration? integration)
        {


            // Only the partitions are used; the internal output and combination results of the
            // calculation are discarded.
            var partitions = DesignSituations.calculateAll(design, maybeSection, fast: true, isFrameBeam, integration).Item1;
            var loadResults = partitions.loadRatios;
            var crosssectionResults = partitions.stressRatios;
            // Each ratio group drops absent ratios through notNull and flatMap, takes absolute
            // cleaned values and keeps the largest, so the sign does not matter: a ratio of -0.8
            // counts as 0.8.
            double? shear_demand_capacity = new NumericValue?[] { loadResults?.shear?.ratio }.notNull().flatMap().map(a => a.Abs().cleanValue()).max();
            double? flexural_demand_capacity = new NumericValue?[] { loadResults?.flexure?.ratio }.notNull().flatMap().map(a => a.Abs().cleanValue()).max();
            // Axial demand covers both tension and compression; with tensile 0.4 and compressive
            // -0.7, the axial value is 0.7.
            double? axial_demand_capacity = new NumericValue?[] { loadResults?.tensile?.ratio, loadResults?.compressive?.ratio }.notNull().flatMap().map(a => a.Abs().cleanValue()).max();
            double? deflection_demand_capacity = new NumericValue?[] { loadResults?.deflection?.ratio }.notNull().flatMap().map(a => a.Abs().cleanValue()).max();
            double? section_shear_demand_capacity = new NumericValue?[] { crosssectionResults?.shearStrength?.ratio }.notNull().flatMap().map(a => a.Abs().cleanValue()).max();
            // Interaction takes the worst of the four bending-strength ratios, covering tension
            // and compression at the top and the bottom.
            double? interaction_demand_capacity = new NumericValue?[] { crosssectionResults?.bendingStrengthTensionTop?.ratio, crosssectionResults?.bendingStrengthCompressionTop?.ratio, crosssectionResults?.bendingStrengthTensionBottom?.ratio, crosssectionResults?.bendingStrengthCompressionBottom?.ratio }.notNull().flatMap().map(a => a.Abs().cleanValue()).max();
            // Groups with no ratio are skipped by flatMap; with axial 0.7, shear 0.3 and
            // deflection 1.1, overall is 1.1, the governing check.
            double? maxValue = new double?[] { axial_demand_capacity, shear_demand_capacity, flexural_demand_capacity, deflection_demand_capacity, section_shear_demand_capacity, interaction_demand_capacity }.flatMap().max();

            return new check_percentages()
            {
                overall = maxValue,
            };
        }

    }
}
