/*
 * Runs the frame solver on a frame design and its beams, and reports the outcome as solver input,
 * optional results, display flags and the raw solution. The input is built first and is returned
 * in every case. A solver exception yields the fatalError flag, and no solution yields support
 * hints. A solution is turned into results and checked for node and beam equilibrium. createPlots
 * is also used by the results transform to compute beam deflection curves.
 */
using System;
using System.Linq;

using jalrofen.app;
using jalrofen.config;
using ixtaro.numerics;

using jalrofen.util;
using ixsavo.api;
using ixtaro.frame;
using ixtaro.frame.model;
using ixtaro.frame.solver;
using ixsavo.model;
using ixsavo.model.design;

using frame.model.file;
using frame.model.api;
using frame.model.solver;

using ixsavo.view.client.dao;
using jalrofen.system;
using frame.model.integration;
using ixsavo.framebeam;
using ixsavo.dao;
using jalrofen.apps.persistence;
using jalrofen.util.collections;

namespace frame.service.api {

internal class FrameSolverAdapter {

    public static (frame_input, frame_results?, frame_solver_output_flags, frame_solution?) solve(
        FrameDesignFile frame,
        (BeamAnalysisModel, PersistedCrossSectionModel)[] beams)
    {
        var (anyDofDropped, frameInput) =
            FrameInputTransformer.createSolverInput(frame, beams, out var modelNodes);

        frame_solution? _solution;

        try {
            // Exceptions are reported and turned into a fatalError result instead of being thrown
            // on.
            _solution = solver.solve(frameInput);
        } catch (Exception ex) {
            ExceptionReportHelper.report(ex, "fsa-s-131", "silenced-try-catch-exception", 1);
            return (frameInput, null, new() { fatalError = true }, null);
        }

        if (!_solution.HasValue) {
            // Example: beams present and no node restrained in X, Y or rotation sets
            // displayAddOneSupport. Beams present with some restraint sets displayAddMoreSupports.
            // No beams sets neither flag.
            var hasBeams = frameInput.beams.Length != 0;

            var anySupport = frameInput.nodes.Select(a => a.restraintX ||
                a.restraintY ||
                a.restraintZRotation).any(a => a);

            return (frameInput, 
                null!,
                new() {
                    displayAddOneSupport = hasBeams && !anySupport,
                    displayAddMoreSupports = hasBeams && anySupport,
                },
                null
            );
        }

        var results = FrameResultsTransform.createResults(
            frame,
            modelNodes,
            frameInput,
            _solution.Value);

        var nodeEquilibriumFailed =
            NodeEquilibriumChecks.nodeEquilibriumFails(frame, _solution.Value);

        var beamEquilibriumFailed =
            BeamEquilibriumChecks.beamEquilibriumFails(frame, beams, _solution.Value);

        return (frameInput,
            results,
            new() {
                displayAddOneLoad = !frameInput.loads.any(),
                nodeEquilibriumCheckFailed = nodeEquilibriumFailed || beamEquilibriumFailed,
                someLoadsIgnored = anyDofDropped
            }, _solution);
    }

    public static ixsavo.model.plots.shear_moment_deflection_plots createPlots(
            beam_input beam,
            FrameLoad[] beamLoads,
            beam_solution beamResults,
            NumericVector X)
    {
        var resultsX = beamResults.computed;
        var resultsY = beamResults.results;

        var (dX, dY) = ixtaro.frame.solver.beam_displacement_calculation
            .calculateDisplacement(in beam, in beamLoads, in resultsX, in resultsY, X);

        // Only X and the two deflection series are set.
        return new ixsavo.model.plots.shear_moment_deflection_plots {
            X = X,
            DeltasX = dX, Deltas = dY
        };
    }
}

} // namespace
