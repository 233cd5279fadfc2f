/*
 * Checks, for each connection of a frame design, whether the solver's end reactions balance the
 * loads on the matching beam. The connection's two nodes give the beam's length and rotation. The
 * beam's loads are converted at that length, and the end-A and end-B reactions become force and
 * moment primitives at 0 and at that length. BeamResultsVerify.checkEquilibriums then flags force
 * and moment anomalies, and the result is true if any beam is flagged.
 */
using jalrofen.util.collections;
using ixtaro.numerics;
using ixsavo.calculation;
using ixsavo.common.dao;
using ixsavo.model.design;
using ixsavo.model.design.loads;
using ixsavo.model.solver;
using ixsavo.solver;

namespace frame.service.api;

internal static class BeamEquilibriumChecks
{
    /// <summary>
    /// Connections, beams and solution.beams are read by the same index, so they must be in the
    /// same order, and beams and solution.beams must be at least as long as connections.
    /// </summary>
    public static bool beamEquilibriumFails(frame.model.file.FrameDesignFile frame,
        (BeamAnalysisModel model, PersistedCrossSectionModel properties)[] beams,
        ixtaro.frame.model.frame_solution solution)
    {
        // Lookup by node id, so each connection's nodeA and nodeB resolve to locations.
        var nodesLookup = frame.nodes.map(a => (a.id, a)).toDictionary();

        return frame.connections
            .map((connection, index) =>
            {
                var beam = beams[index].model;
                var beamResult = solution.beams[index];
                var nodeA = nodesLookup[connection.nodeA];
                var nodeB = nodesLookup[connection.nodeB];
                // Vector from node A to node B, e.g. A at (0,0) and B at (3,4) gives a beam length
                // of 5.
                var difference = nodeB.location.toVector() - nodeA.location.toVector();
                var beamLength = difference.Magnitude;
                var beamRotation = difference.Angle;

                // notNull leaves this array empty when the copied beam yields no weight load.
                var loadsOnBeam = new LoadModelEx[]
                    {
                        beam
                            .shallowCopy(beamLength.withUnitsOf(MeasurementType.Length),
                                beamRotation.withUnitsOf(MeasurementType.Angle), null)
                            .maybeDistributedBeamWeight(null),
                    }
                    .notNull()
                    .map(a => a.copyAsLoad(in beamLength))
                    .toArray();

                var nodeALoad = beam.pointLoads
                    .map(a => a.copyAsLoad(in beamLength))
                    .notNull()
                    .toArray();
                var nodeBLoad = beam.distributedLoads
                    .map(a => a.copyAsLoad(in beamLength))
                    .notNull()
                    .toArray();

                (LoadPrimitive, LoadPrimitive) transform(global::frame.model.solver.node_reaction_results src,
                    double position)
                {
                    // The vertical reaction becomes a force and the negated moment becomes a
                    // moment, both at the given position along the beam.
                    return (new LoadPrimitive
                        {
                            Position = position,
                            Value = src.fy,
                            loadType = "force",
                        },
                        new LoadPrimitive
                        {
                            Position = position,
                            Value = -1 * src.mz,
                            loadType = "moment",
                        });
                }

                var (nodeA_f, nodeA_m) = transform(beamResult.a, 0);
                var (nodeB_f, nodeB_m) = transform(beamResult.b, beamLength);

                var reactions = new[] { nodeA_f, nodeA_m, nodeB_f, nodeB_m, };
                var (forceAnomaly, momentAnomaly) =
                    BeamResultsVerify.checkEquilibriums(beamLength,
                        nodeALoad.concat(nodeBLoad).concat(loadsOnBeam)
                            .toArray(),
                        reactions);

                return (forceAnomaly, momentAnomaly, "fix for android aot+llvm bug");
            })
            .toArray()
            .any(a => a.forceAnomaly || a.momentAnomaly);
    }
}
