/*
 * Holds the data of one completed computation: the input setup, the full results, optional ruler
 * results, per-combination load situations, extra loads and reactions keyed by name. MigrateDesign
 * brings a loaded design file up to the current shape in place. It stamps the version, makes sure
 * formatting and limits exist, and fills any missing formatting values from the user's settings.
 */
using jalrofen.app;
using jalrofen.structure;
using ixtaro.numerics;
using ixsavo.model.calculation;
using ixsavo.model.design;
using ixsavo.model.design.loads;
using ixsavo.model.limits;
using ixsavo.model.solver;
using ixsavo.view.min.diagrams.model;
using System.Collections.Generic;

namespace ixsavo.view.design.controller
{
    struct full_computation_update {
        public minimal_beam_setup_model input {get; set;}
        public full_results fullResults {get; set;}
        public ruler_results? rulerResults {get; set;}
        /// <summary>
        /// Each tuple pairs a load combination with its own results and the setup model they were
        /// computed from.
        /// </summary>
        public (limitstate.load_combination, full_results, minimal_beam_setup_model)[] loadSituations {get; set;}
        public LoadModel[] additionalLoads {get; set;}

        public Dictionary<string, constraint_results> reactions {get; set;}
    }

    static class MigrateDesign {
        public static BeamAnalysisFile migrateDesignFile(BeamAnalysisFile design, UserSettings _settings) {
            // The version is overwritten whatever the file held before.
            design.version = "6.1";
            report_formatting format = design.format ?? new report_formatting();
            // The design's preferred units are applied before migrateFormat, so they win; the
            // settings' units are used only when both are null.
            format.units ??= design.preferredUnits;

            design.format = migrateFormat(format, _settings);

            design.limits ??= new limits_model();
            return design;
        }

        public static report_formatting migrateFormat(report_formatting _format, UserSettings _settings) {
            // The settings' units are copied into a new dictionary, so later changes to the
            // format's units leave the settings' dictionary untouched.
            _format.units ??= new Dictionary<string, unit_info>(_settings.UnitSettings.dataRef);
            _format.notation ??= _settings.notation.type;
            _format.significantFigures ??= _settings.notation.significantFigures;
            _format.flipMomentDiagram ??= _settings.flipMomentDiagram;
            return _format;
        }
    }
}
