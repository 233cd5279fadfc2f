/*
 * Runs a full beam design evaluation. The cross section is built and rasterised into section
 * properties and plastic moduli, and a vertical stress axis is derived from it. The beam model is
 * validated and solved, and the solved equations become shear, moment and deflection plots and
 * spans. Those plots, spans and a steel profile feed the tension, compression, flexure and shear
 * pre-calculations, limit plots, output flags, stress profiles and ratios, which are all gathered
 * into one full_results. The fast flag lowers raster quality and grid sizes throughout, giving
 * quicker, coarser results.
 */
using System;

using beamer;
using beamer.model.calculation;
using beamer.model.crosssection;
using beamer.model.render;
using beamer.model.shape;
using beamer.crosssection;

using ixsavo.api;
using ixsavo.equations;
using ixsavo.model.calculation;
using ixsavo.model.design;
using ixsavo.model.equations;
using ixsavo.model.limits;
using ixsavo.model.limitplots;
using ixsavo.model.plots;
using ixsavo.model.solver;
using ixsavo.plots;
using ixsavo.solver;
using ixsavo.limitchecks;
using ixsavo.calculation.properties;

using jalrofen.vectors;
using ixtaro.numerics;
using System.Linq;
using jalrofen.util;
using jalrofen.util.collections;
using frame.model.integration;
using ixsavo.model.material;

namespace ixsavo.calculation
{
    static class DesignCalculation
    {
        /// <summary>
        /// Number of plot grid points along the beam for a normal run; fast runs use FAST_GRID_SIZE
        /// instead, trading resolution for speed.
        /// </summary>
        static internal readonly int DEFAULT_GRID_SIZE = 1200;
        static internal readonly int FAST_GRID_SIZE = 50;

        /// <summary>
        /// Vertical sampling resolution of the cross-section stress axis, paired with the fast
        /// value below the same way the beam grid sizes are paired.
        /// </summary>
        private const int CROSS_SECTION_VERTICAL_GRID_SIZE = 600; //600
        private const int FAST_CROSS_SECTION_VERTICAL_GRID_SIZE = 20;

        /// <summary>
        /// Returns the assembled results together with the raw solver output, which is null when
        /// computeReactions rejects the model. The frameBeam integration is passed to plotting,
        /// compression pre-calculation and output flags.
        /// </summary>
        public static (full_results, internal_solver_output?) evaluate(minimal_beam_setup_model model, PersistedCrossSectionModel? maybeCustomCrossSection, bool fast, bool isFrameBeam, frame_beam_solver_integration? frameBeam)
        {
            //--- Cross sections
            var crossSection = CrossSectionService.createModel(maybeCustomCrossSection, model.crossSection);

            // Section properties and plastic moduli are both computed from the shape (Item1) with
            // the same raster quality; Item2 and Item3 are carried along for the profile and
            // result steps.
            var computedCrossSection = crossSection.map(a =>
            {
                var quality = fast ? RasterQuality.fast_calculation : RasterQuality.calculation;

                var computedCrossSectionProps = CrossSectionUtils.computeProperties((a.Item1, a.Item3), quality);
                var computedPlasticResults = PlasticSectionModulusUtils.compute(a.Item1, quality);

                return (computedCrossSectionProps, computedPlasticResults, a.Item2, a.Item3);
            });

            var intermediateResults = computedCrossSection.map(a =>
            {
                var verticalGridSize = fast ? FAST_CROSS_SECTION_VERTICAL_GRID_SIZE : CROSS_SECTION_VERTICAL_GRID_SIZE;
                // The axis is sampled across the total bounding rectangle of the computed section,
                // with 600 points in a normal run and 20 in a fast one.
                var crossSectionAxis = CrossSectionUtils.generateCrossSectionAxis(a.Item1.Item2.total.boundingRectangle, verticalGridSize);

                // Uses the moment of inertia stored on the design model, not one from the computed
                // properties. The horizontal result is derived from this vertical one, so it must
                // be computed first.
                var intermediateResultVertical = CrossSectionStress.computeIntermediateStressResultVertical(a.computedCrossSectionProps, crossSectionAxis, model.crossSection.momentOfInertia);
                var intermediateResultHorizontal = CrossSectionStress.computeIntermediateStressResultHorizontal(intermediateResultVertical);

                return (intermediateResultVertical, intermediateResultHorizontal);
            });

            //--- Calculation
            var computedReactionsFull = computeReactions(model);

            var gridSize = fast ? FAST_GRID_SIZE : DEFAULT_GRID_SIZE;
            var computedReactions = computedReactionsFull.map(solution =>
            {
                // Sub-problems from the solver are partitioned into equation groups; each group's
                // second item holds the partitions that are flattened below.
                var equations = EquationPartitions.partitionAndCombineEquations(solution.solverOutput.subProblems);

                // Results are shown when the solver succeeded, or when there are no supports at
                // all. For example, a failed solve on a supported beam gives false, and the
                // flattened equations are then empty.
                var displayResults = !solution.solverOutput.solverFailure || !solution.solverInput.hasAnySupports;

                var flattenedEquations = displayResults ? equations.flatMap(f => f.Item2.map(eq => eq)).toArray() : Array.Empty<EquationPartition>();

                return new beam_analysis_output()
                {
                    displayResults = displayResults,
                    equations = equations,
                    flattenedEquations = flattenedEquations
                };
            });

            // When there are no reactions, the plots are empty and there are no spans, so the
            // later span-based steps receive an empty array.
            var (resultantPlots, spans) = computedReactions.map(_ =>
            {
                return Plots.computePlotsAndSpans(_.equations, frameBeam, gridSize);
            }).getOrElse(() => {
                return (new shear_moment_deflection_plots(), Array.Empty<span_description>());
            });

            //--- Limit checks
            var maybeProfile = crossSection?.Item1 is null ? null : SteelProfile.create(model.material, computedCrossSection?.Item3, crossSection.Value.Item1, crossSection.Value.Item3, resultantPlots.Moments);

            var globalTensionLupis = TensionLimit.preCalc(model.limits);
            // Compression pre-calculation is skipped when there is no steel profile, while the
            // other three are called with the profile as is.
            var globalCompressionLupis = maybeProfile is null ? null : CompressionLimit.preCalc(maybeProfile, model.limits, frameBeam);
            var globalFlexureLupis = FlexureLimit.preCalc(maybeProfile, model.limits, spans);
            var globalShearLupis = ShearLimit.preCalc(maybeProfile, model.limits);

            // Limit plots combine the profile, the spans, the vertical cross-section axis and all
            // four pre-calculations, and they feed both the output flags and the ratio checks.
            var limitPlots = LimitPlots.createLimitPlots(maybeProfile, spans, intermediateResults?.intermediateResultVertical.crossSectionAxis, model, globalTensionLupis, globalCompressionLupis, globalShearLupis, globalFlexureLupis);

            // Flags come from the solver input and output plus the limit plots, and they gate the
            // deflection projection, the summary and the stress profiles below.
            var outputFlags = SolverOutputFlags.generateOutputFlags(computedReactionsFull?.solverInput, computedReactionsFull?.Item2, isFrameBeam, frameBeam, limitPlots);

            // Deflection values are cleaned into vectors and projected for display only when the
            // flags allow it; otherwise both the curve and the summary stay null.
            var deflections = outputFlags.displayDeflectionResults ? BendingCurve.projectBendingCurveToScreen(resultantPlots.X.toCleanVector(), resultantPlots.Deltas.toCleanVector()) : null;

            var resultsSummary = !outputFlags.displayDeflectionResults ? null : new results_summary?(BendingCurve.generateResultsSummary(resultantPlots.Deltas, deflections));

            // Vertical stress profiles use whole-beam forces for shear and whole-beam moments for
            // bending along the cross-section axis.
            var max_stress_plots_v = intermediateResults.map(a =>
            {
                return new max_internal_stress_vertical_plots()
                {
                    crossSectionShearStressProfile = CrossSectionStress.computeMaxStressPlotsVertical_Shear(a.intermediateResultVertical, resultantPlots.Forces, outputFlags),
                    crossSectionNormalStressProfile = CrossSectionStress.computeMaxStressPlotsVertical_Bending(a.intermediateResultVertical, resultantPlots.Moments, outputFlags)
                };
            });

            // Horizontal stress plots use per-span forces and moments, so every span must carry
            // plots; reading Value on a span without plots throws.
            var max_stress_plots_h = (internal_stress_horizontal_plots?)intermediateResults.flatMap(a =>
            {
                return CrossSectionStress.computeMaxStressPlotsHorizontal(a.intermediateResultHorizontal, spans.Select(b => b.plots.Value.forces).ToArray(), spans.Select(b => b.plots.Value.moments).ToArray());
            });

            // Load ratios combine the whole-beam plots, spans, flags and limit plots, whereas
            // stress ratios come only from the horizontal stress plots.
            var loadRatios = LimitChecks.limitRatios(resultantPlots, spans, outputFlags, limitPlots);

            var stressRatios = max_stress_plots_h.map(p =>
            {
                return BendingLimitChecks.bendingChecks(p, limitPlots);
            });

            var output = new full_results()
            {
                solverInput = computedReactionsFull?.solverInput,
                outputFlags = outputFlags,
                displayResults = computedReactions?.displayResults ?? false,
                spans = spans,
                equations = computedReactions?.equations,
                flattenedEquations = computedReactions?.flattenedEquations,
                bendingCurve = deflections,
                resultsSummary = resultsSummary,
                plots = resultantPlots,
                limitPlots = limitPlots,
                max_stress_plots_v = max_stress_plots_v,
                max_stress_plots_h = max_stress_plots_h,
                crossSection = computedCrossSection?.Item1,
                intermediate_stress_result_horizontal = intermediateResults?.Item2,
                intermediate_stress_result_vertical = intermediateResults?.Item1,
                hlm = crossSection.map(a => (a.Item1, a.Item3)),
                loadRatios = loadRatios,
                stressRatios = stressRatios,
                frameBeam = frameBeam,
                tension = globalTensionLupis,
                compression = globalCompressionLupis,
                flexure = globalFlexureLupis,
                shear = globalShearLupis,
                profile = maybeProfile,
            };

            return (output, computedReactionsFull?.solverOutput);
        }

        /// <summary>
        /// Returns null for a model that fails validation, so no solve is attempted. Otherwise it
        /// returns the adapted solver input paired with the frame-adapter solution.
        /// </summary>
        internal static (solver_input solverInput, internal_solver_output solverOutput)? computeReactions(minimal_beam_setup_model model)
        {
            if (!BeamDesignFileValidation.isValid(model))
            {
                return null;
            }

            var model0 = BeamSolverModelAdapter.transform(model);

            var beamResults = BeamColumnToFrameAdapter.solve(model0);

            return (model0, beamResults);
        }

        //--- SPECIAL
        public static section_properties? createProfile(material_model material, geometry_model crossSection, PersistedCrossSectionModel? maybeCustomCrossSection)
        {
            var result = CrossSectionService.createModel(maybeCustomCrossSection, crossSection);

            if(result is null)
            {
                return null;
            }
            else
            {
                var tuple = result.Value;
                // No moment plot exists here, so SteelProfile gets null where evaluate passes the
                // resultant moments.
                return SteelProfile.create(material, tuple.Item2, result.Value.Item1, tuple.Item3, null);
            }
        }

        /// <summary>
        /// Each support reaction becomes two legacy primitives at its position: a force carrying fy
        /// and a moment carrying mz negated. For example, fy = 10 and mz = 5 at 2.0 give force 10
        /// and moment -5, both at 2.0. A null array gives an empty result.
        /// </summary>
        internal static LoadPrimitive[] convertToLegacy(
            (string nodeIdentifier, int nodeIndex, double position, column_beam_node_results)[] supportReactionsV2)
        {
            return supportReactionsV2?.flatMap(a => new LoadPrimitive[] {
                new LoadPrimitive()
                {
                    loadType = "force",
                    Position = a.position,
                    Value = a.Item4.fy
                },
                new LoadPrimitive()
                {
                    loadType = "moment",
                    Position = a.position,
                    Value = -1 * a.Item4.mz
                }
            }).toArray() ?? Array.Empty<LoadPrimitive>();
        }
    }
}
