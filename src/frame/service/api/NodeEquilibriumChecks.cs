/*
 * Checks whether every frame node is in equilibrium after solving. For each node it sums the
 * node's support reactions with the negated end forces of each beam meeting it, first turning
 * those forces from the beam's local axes into global axes. It reports failure when any node has a
 * non-zero total in fx, fy or mz.
 */
using System.Collections.Generic;

using jalrofen.util.collections;

using ixtaro.numerics;
using ixtaro.frame.model;

using frame.model.file;
using frame.model.solver;


namespace frame.service.api {
internal static class NodeEquilibriumChecks {

    public static bool nodeEquilibriumFails(
        frame.model.file.FrameDesignFile frame,
        frame_solution solution)
    {
        var nodesLookup = frame.nodes.map(a => (a.id, a)).toDictionary();
        // Node reactions are paired with frame.nodes by index, so solution.nodes must follow the
        // same order.
        var nodesReactionResults = 
            frame.nodes.map((node, index) =>
                (node.id, solution.nodes[index].reactions)).toArray();

        // Each connection adds two entries, one for each end node; solution.beams is indexed like
        // frame.connections.
        var beamReactionResults = frame.connections.flatMap((connection, index) => {
            var beam = solution.beams[index];

            var reactionA = convertToAbsoluteCoords(nodesLookup, connection, beam.a);
            var reactionB = convertToAbsoluteCoords(nodesLookup, connection, beam.b);
        
            return new[] { 
                (connection.nodeA, negate(reactionA)),
                (connection.nodeB, negate(reactionB))
            };
        }).toArray();

        var results = 
            nodesReactionResults
                .concat(beamReactionResults)
                .groupBy(a => a.Item1)
                .map(a => {
                    var array = a.Item2.toArray();

                    var totalFx = NumericVector.ofValues(
                        array.map(f => f.Item2.fx).toArray()).sum();

                    var totalFy = NumericVector.ofValues(
                        array.map(f => f.Item2.fy).toArray()).sum();

                    var totalMz = NumericVector.ofValues(
                        array.map(f => f.Item2.mz).toArray()).sum();

                    return (a.Item1, totalFx, totalFy, totalMz);
                })
                .toArray()
                .filter(a => !a.Item2.isZero() || !a.Item3.isZero() || !a.Item4.isZero())
                .toArray();

        return results.Length != 0;
    }

    private static node_reaction_results convertToAbsoluteCoords(
            Dictionary<string, frame_node> nodesLookup,
            frame_connection connection,
            node_reaction_results local)
    {
        var nodeA = nodesLookup[connection.nodeA];
        var nodeB = nodesLookup[connection.nodeB];

        NumericVector delta =
            NumericVector.approx(nodeB.location.toVector().values)
            - NumericVector.approx(nodeA.location.toVector().values);

        // Rotates local end forces by the beam's direction. Example: nodes at (0,0) and (0,2) give
        // length 2, cos 0 and sin 1, so local fx 3, fy 0 becomes global fx 0, fy 3, while mz is
        // unchanged.
        NumericValue length = NumericValue.sqrt((delta.X*delta.X) + (delta.Y*delta.Y));
        NumericValue cos = delta.X / length;
        NumericValue sin = delta.Y / length;

        NumericValue nextFx = local.fx * cos - local.fy * sin;
        NumericValue nextFy = local.fx * sin + local.fy * cos;

        return new node_reaction_results() {
            fx = nextFx, fy = nextFy, mz = local.mz
        };
    }

    private static node_reaction_results negate(node_reaction_results src) {
        return new() { fx = -1 * src.fx, fy = -1 * src.fy, mz = -1 * src.mz };
    }
}

} // namespace
