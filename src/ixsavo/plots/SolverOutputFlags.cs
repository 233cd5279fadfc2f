/*
 * Turns solver input and results into the display and warning flags shown with a solution. Missing
 * input yields a result with only fatalError set. Otherwise, frame beams read their flags from the
 * frame integration record, and other beams derive them from the input's loads and the solver's
 * support prompts. In both paths, shear, moment and tensile plots also appear when the matching
 * limit plot exists. The force and moment sanity-check results are copied from the solution as
 * nullable values.
 */
using beamer.view.dao;
using frame.model.integration;
using ixsavo.model.limits;
using ixsavo.model.solver;

namespace ixsavo.plots {
    static class SolverOutputFlags {
        public static solver_output_flags
            generateOutputFlags(
                solver_input? solverInput,
                internal_solver_output? solution,
                bool isFrameBeam,
                frame_beam_solver_integration? frame,
                limit_plot_vectors? limitPlots
            ) {
            if (solverInput is null) {
                return new solver_output_flags {fatalError = true};
            }
            return !isFrameBeam
                       ? beamColumnFlags(solverInput, solution, limitPlots)
                       : frameBeamFlags(solution, frame, limitPlots);
        }

        static solver_output_flags
            frameBeamFlags(
                internal_solver_output? solution,
                frame_beam_solver_integration? frame,
                limit_plot_vectors? limitPlots
            ) {
            // noLoads is true when a frame is supplied and its flags don't ask for a load to be
            // added. With a null frame, every flag read from the frame is false.
            var noLoads = frame is not null &&
                          !frame.Value.flags.displayAddOneLoad;
            // Slope results and deflection equations are never shown for frame beams, and
            // someConstraintsIgnored is always false here.
            return new solver_output_flags {
                displayShearAndMomentResults = noLoads,
                displayShear = noLoads ||
                               limitPlots?.shearLimit != null,
                displayMoment = noLoads ||
                                limitPlots?.flexureLimit != null,
                displaySlopeResults = false,
                displayDeflectionResults = frame is not null &&
                                           !frame.Value.flags
                                                 .displayAddOneLoad,
                displayTensile = noLoads ||
                                 limitPlots?.compressionLimit != null
                                 || limitPlots?.tensionLimit != null,
                displayDeflectionEquations = false,
                displayHorizontalDeflection = frame is not null &&
                                              !frame.Value.flags
                                                    .displayAddOneLoad,
                displayAddOneSupport = frame is not null &&
                                       frame.Value.flags.displayAddOneSupport,
                displayAddMoreSupports = frame is not null &&
                                         frame.Value.flags
                                              .displayAddMoreSupports,
                displayAddOneLoad = frame is not null &&
                                    frame.Value.flags.displayAddOneLoad,
                unstableSystemOfEquations
                    = frame is not null &&
                      frame.Value.flags.nodeEquilibriumCheckFailed,
                solutionDoesNotPassForceCheck = solution?.forceSanityCheckFailure,
                solutionDoesNotPassMomentCheck
                    = solution?.momentSanityCheckFailure,
                someLoadsIgnored = frame is not null &&
                                   frame.Value.flags.someLoadsIgnored,
                someConstraintsIgnored = false,
                fatalError
                    = frame is not null && frame.Value.flags.fatalError
            };
        }

        static solver_output_flags
            beamColumnFlags(
                solver_input? solverInput,
                internal_solver_output? solution,
                limit_plot_vectors? limitPlots
            ) {
            // A null solution counts as not asking for supports.
            var addOneSupport = solution?.displayAddOneSupport == true;
            var addMoreSupports = solution?.displayAddMoreSupports == true;
            // A beam with no loads prompts for a load, which hides the shear and moment results.
            var addOneLoad = solverInput is not null &&
                             !solverInput.Value.hasAnyLoads;
            // noLoads is true when neither a load nor more supports are requested. A request for
            // one support still allows shear and moment results but hides slope, deflection and
            // horizontal deflection.
            var noLoads = !addOneLoad && !addMoreSupports;
            // Example: a loaded beam whose solution asks for no supports shows shear, moment,
            // slope and deflection. Horizontal deflection also needs horizontal loads.
            // unstableSystemOfEquations is set when either sanity check failed, and deflection
            // equations are always shown for beams.
            return new solver_output_flags {
                displayShearAndMomentResults = noLoads,
                displayShear = noLoads ||
                               limitPlots?.shearLimit != null,
                displayMoment = noLoads ||
                                limitPlots?.flexureLimit != null,
                displaySlopeResults = !addOneLoad &&
                                      !addMoreSupports &&
                                      !addOneSupport,
                displayDeflectionResults = !addOneLoad &&
                                           !addMoreSupports &&
                                           !addOneSupport,
                displayTensile = solverInput is {anyHorizontalLoads: true}
                                 || limitPlots?.compressionLimit != null
                                 || limitPlots?.tensionLimit != null,
                displayDeflectionEquations = true,
                displayHorizontalDeflection = solverInput is
                                                  {
                                                      // The property pattern matches only a non-null input
                                                      // whose anyHorizontalLoads is true.
                                                      anyHorizontalLoads: true
                                                  } &&
                                              !addOneLoad &&
                                              !addMoreSupports &&
                                              !addOneSupport,
                displayAddOneSupport = addOneSupport,
                displayAddMoreSupports = addMoreSupports,
                displayAddOneLoad = addOneLoad,
                unstableSystemOfEquations
                    = solution?.momentSanityCheckFailure == true ||
                      solution?.forceSanityCheckFailure == true,
                solutionDoesNotPassForceCheck = solution?.forceSanityCheckFailure,
                solutionDoesNotPassMomentCheck = solution?.momentSanityCheckFailure,
                someLoadsIgnored = solverInput is {someLoadsIgnored: true},
                someConstraintsIgnored = solverInput is
                                             {
                                                 someConstraintsIgnored: true
                                             },
                fatalError = solution?.fatalError == true
            };
        }
    }
}
