
/*
 * Turns a frame solver's solution into per-node and per-beam results for display, and turns node
 * reactions back into loads. Nodes, beams and solver input are matched by array position. So
 * modelNodes, solution nodes, frame connections, solution beams, input beams and input loads must
 * all share one order.
 */
using frame.model.api;
using frame.model.file;
using frame.model.solver;

using jalrofen.app;
using jalrofen.config;
using jalrofen.util.collections;

using ixtaro.numerics;

using ixtaro.frame.model;

using ixsavo.model;
using ixsavo.model.design;
using ixsavo.model.design.loads;

using ixsavo.view.client.dao;

namespace frame.service.api {
internal static class FrameResultsTransform {

    /// <summary>
    /// Number of positions along each beam at which deflection is sampled, spanning 0 to the beam's
    /// computed length.
    /// </summary>
    private const int plotPointCount = 50;

    public static frame_results createResults(
        FrameDesignFile frame,
        (string, node)[] modelNodes,
        frame_input input,
        frame_solution _solution)
    {

        (var units, _) = FormatModelController.readFormatting(frame.format);

        return new frame_results() {
            nodes = modelNodes.map((node, index) => {
                // The i-th model node uses the i-th solution node; displacements pass through
                // without unit conversion.
                var solution = _solution.nodes[index];

                return (
                    node.Item1,
                    convertReactions(solution.reactions, units),
                    solution.displacements
                );
            }).toArray(),

            beams = frame.connections.map((c, index) => {
                var solution = _solution.beams[index];

                var absResults =
                    ReactionResultsAbsTransform.create(frame, index, _solution);

                // Deflections are evaluated at 50 positions over the computed length, and only the
                // X and Y deflections are kept in frame_beam_plots.
                var plots = FrameSolverAdapter.createPlots(input.beams[index], input.loads[index], solution,
                    NumericVector.approx(jalrofen.vectors.Vector.Linear(0, solution.computed.length.cleanValue(), plotPointCount)));

                return (c.id, absResults, (frame_beam_plots?)new frame_beam_plots { deflectionX = plots.DeltasX.toCleanVector(), deflectionY = plots.Deltas.toCleanVector() });
            }).toArray()
        };
    }

    public static node_reaction_results_with_units convertReactions(
            node_reaction_results r,
            LightweightUserUnitsFacade units)
    {
        // Zero components become null so they are left out, and the moment's sign is flipped.
        // Example: fx 0, fy 12, mz 5 gives fx null, fy 12 in force display units and mz -5 in
        // moment display units.
        return new node_reaction_results_with_units() {
            fx = r.fx.cleanValue() != 0 ? r.fx.cleanValue()
                .withDisplayUnitsOf(units["force"]) : null,

            fy = r.fy.cleanValue() != 0 ? r.fy.cleanValue()
                .withDisplayUnitsOf(units["force"]) : null,

            mz = r.mz.cleanValue() != 0 ? (-1 * r.mz).cleanValue()
                .withDisplayUnitsOf(units["moment"]) : null
        };
    }

    public static (LoadModel?, LoadModel?, LoadModel?) transform(
        value_with_units pos,
        node_reaction_results_with_units r)
    {
        // Null components stay null through map. fx becomes a force at 0 degrees and fy a force at
        // 90 degrees, both applied at pos.
        var loadFx = r.fx.map(v =>
            ProblemModelCreateHelper.createForce(pos, v, 0.0.withUnitsOf(AngleUnits.Degree.key)));

        var loadFy = r.fy.map(v =>
            ProblemModelCreateHelper.createForce(pos, v, 90.0.withUnitsOf(AngleUnits.Degree.key)));

        var loadMz = r.mz.map(v =>
            ProblemModelCreateHelper.createMoment(pos, v));

        return (loadFx, loadFy, loadMz);
    }

    internal static LoadModel[] transformToLoads(
            value_with_units pos,
            node_reaction_results_with_units r)
    {
        var (lfx, lfy, lmz) = transform(pos, r);

        // notNull drops the missing components, so the array holds zero to three loads.
        return new[] {
            lfx,
            lfy,
            lmz
        }.notNull().toArray();
    }
}

} // namespace
