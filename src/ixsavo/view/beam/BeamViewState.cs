/*
 * Plain mutable holder for a beam view's data: solver results summary, bending curve,
 * cross-section paths with point pairs, and string-keyed constraint results.
 */
using beamer.model.render;
using jalrofen.drawing;
using jalrofen.vectors;
using ixsavo.model.solver;
using System.Collections.Generic;


namespace ixsavo.view.beam
{
    class BeamViewState
    {
        public results_summary? resultsSummary { get; set; }

        public jalrofen.vectors.Vector maybeBendingCurve { get; set; }

        /// <summary>
        /// Null when no cross-section is set; otherwise an array of rasterized paths alongside an
        /// array of point pairs.
        /// </summary>
        public (rasterized_path[], (point, point)[])? lowPolygonCrossSection { get; set; }

        public Dictionary<string, constraint_results> maybeConstraintResults { get; set; }
    }
}
