/*
 * Evaluates a beam design through DesignCalculation.evaluate, optionally repeating that evaluation
 * for each generated load-combination situation on a masked copy of the design. The unmasked
 * result and its solver output are returned alongside the per-situation results.
 */
using beamer.material;
using beamer.model.material;
using limitstate;
using ixsavo.api;
using ixsavo.model.calculation;
using ixsavo.model.design;
using ixsavo.model.material;
using ixsavo.model.solver;
using frame.model.integration;
using jalrofen.util;
using jalrofen.util.collections;

using System.Linq;
using System.Runtime.CompilerServices;
using jalrofen.config;
using ixsavo.material;

namespace ixsavo.calculation
{
    static class DesignSituations
    {
        /// <summary>
        /// While this is false, Take(0) below yields no situations, so allSituations is empty and
        /// only the full design is evaluated.
        /// </summary>
        static readonly bool enableSituations = false;

        public static (full_results, internal_solver_output?, (load_combination setup, full_results result, minimal_beam_setup_model model)[] allSituations)
            calculateAll(minimal_beam_setup_model design, PersistedCrossSectionModel? maybeCrossSectionModel, bool fast, bool isFrameBeam, frame_beam_solver_integration? integration)
        {
            var situations = SituationsHelper
                .generateSituations(design)
                .Take(enableSituations ? int.MaxValue : 0)
                .map(each =>
                {
                    // Each situation is evaluated on its own masked copy of the design, and that
                    // copy is returned with the setup and its results.
                    var maskedModel = SituationsHelper.mask(design, each);
                    return (each, DesignCalculation.evaluate(maskedModel, maybeCrossSectionModel, fast, isFrameBeam, integration).Item1, maskedModel);
                })
                .toArray();

            var full = DesignCalculation.evaluate(design, maybeCrossSectionModel, fast, isFrameBeam, integration);

            return (full.Item1, full.Item2, situations);
        }
    }
}
