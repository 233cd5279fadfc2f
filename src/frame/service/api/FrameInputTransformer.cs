/*
 * Turns a frame design file and its beam models into solver input. Each frame node becomes a
 * solver node carrying its coordinates, restraints and nodal forces, and its position in
 * frame.nodes becomes its solver index. Each connection becomes a beam_input that refers to its
 * end nodes by those indexes and takes stiffness values from its beam model. Each beam's point,
 * moment and distributed loads, plus any self-weight load, are converted to default units. Only
 * loads that fall within the beam's length are kept, and the returned flag reports whether any
 * were dropped. Node ids paired with their solver nodes come back through the out parameter.
 */
using System.Collections.Generic;
using frame.model.solver;
using jalrofen.util.collections;
using ixtaro.frame.model;
using ixtaro.numerics;
using ixsavo.calculation;
using ixsavo.common.dao;
using ixsavo.model.design;
using ixsavo.model.design.loads;
using ixsavo.framebeam;
using frame.model.file;

namespace frame.service.api
{
    internal static class FrameInputTransformer
    {
        /// <summary>
        /// Every connection id must have an entry in beams, and every nodeA/nodeB must match a
        /// frame node id, because both are read by direct dictionary indexing.
        /// </summary>
        public static (bool, frame_input) createSolverInput(FrameDesignFile frame, (BeamAnalysisModel, PersistedCrossSectionModel)[] beams, out (string id, ixtaro.frame.model.node restrained_points)[] modelNodes)
        {
            (string node_id, int index, ixtaro.frame.model.node restrained_points)[] nodes = frame.nodes.map((node, index) => 
                (node.id, 
                    index, 
                    new ixtaro.frame.model.node
                    {
                        x = node.location.x.ValueInDefaultUnits,
                        y = node.location.y.ValueInDefaultUnits,
                        restraintX = node.constraintX,
                        restraintY = node.constraintY,
                        restraintZRotation = node.rotationConstraintZ,
                        fx = node.forceX,
                        fy = node.forceY,
                        momz = node.momentZ,
                    })).toArray();
            
            // Maps each node id to its position in frame.nodes, which is also its position in the
            // solver's nodes array, so beam endpoints resolve to matching indexes.
            Dictionary<string, int> nodesLookup = nodes.map(pair => (pair.node_id, pair.index)).toDictionary();

            Dictionary<string, (BeamAnalysisModel, PersistedCrossSectionModel)> beamsLookup =
                beams.map(pair => (pair.Item1.id, pair))
                    .toDictionary();

            (bool has_loads_out_of_range, beam_input beam, FrameLoad[] loads)[] beam_connections = 
                frame.connections.map(connection =>
                {
                    (BeamAnalysisModel beamModel, PersistedCrossSectionModel crossSection) = beamsLookup[connection.id];

                    // The length and angle are read through .Value without a check, so a computed
                    // result is expected for every connection.
                    var maybeBeamLength = FrameBeamHelper.computeBeamLengthAndAngle(frame, connection);

                    // Item1 is the beam length, which is used as the range bound for every load on
                    // this beam. Item2 is the angle, which is only used for the self-weight copy
                    // below.
                    var beamLength = maybeBeamLength.Value.Item1.ValueInDefaultUnits;

                    /* Get external loads */
                    var forceLoads = beamModel.pointLoads.filter(__ => __.type=="force").map(__ =>
                        new beam_force_load
                        {
                            angle = (__.angle ?? Angle.angleBetween((Angle.zero, Angle.right))).ValueInDefaultUnits.approx(),
                            magnitude = __.magnitude.ValueInDefaultUnits.approx(),
                            position = __.position.ValueInDefaultUnits.approx()
                        }
                    ).map(load => ((FrameLoad)load, BeamSolverModelAdapter.withinRange(load.position.value, in beamLength))).toArray();

                    // The moment magnitude is negated, so a moment of 3 in the model reaches the
                    // solver as -3.
                    var momentLoads = beamModel.pointLoads.filter(__ => __.type=="moment").map(__ =>
                        new beam_moment_load 
                        {
                            magnitude = (-1 * __.magnitude.ValueInDefaultUnits).approx(),
                            position = __.position.ValueInDefaultUnits.approx()
                        }
                    ).map(load => ((FrameLoad)load, BeamSolverModelAdapter.withinRange(load.position.value, in beamLength))).toArray();

                    // This appends the self-weight load, built from a shallow copy of the beam
                    // model that carries the computed length and angle. notNull removes it when no
                    // weight load is produced.
                    var distributedLoads = beamModel.distributedLoads.concat(
                        new LoadModelEx[] { BeamModelHelper.maybeDistributedBeamWeight(beamModel.shallowCopy(maybeBeamLength.Value.Item1, maybeBeamLength.Value.Item2, null), null) }
                        ).notNull().map(__ =>
                        {
                            var first = (position: __.position1.ValueInDefaultUnits, magnitude: __.magnitude1.ValueInDefaultUnits);
                            var second = (position: __.position2.ValueInDefaultUnits, magnitude: __.magnitude2.ValueInDefaultUnits);
                            
                            // The ends are ordered so that position is never after position2, and
                            // each magnitude stays with its own position. For example, (4, 2)..(1,
                            // 5) becomes (1, 5)..(4, 2).
                            if (second.position < first.position) jalrofen.utils.MathUtils.swap(ref first, ref second);

                            // A distributed load is in range only when both of its ends lie within
                            // the beam length.
                            return new beam_distributed_load
                            {
                                angle = (__.angle ?? Angle.angleBetween((Angle.zero, Angle.right))).ValueInDefaultUnits.approx(),
                                magnitude = first.magnitude.approx(),
                                position = first.position.approx(),
                                magnitude2 = second.magnitude.approx(),
                                position2 = second.position.approx()
                            };
                        }
                    ).map(load => ((FrameLoad)load, BeamSolverModelAdapter.withinRange(load.position.value, in beamLength) && BeamSolverModelAdapter.withinRange(load.position2.value, in beamLength))).toArray();

                    // This is true when at least one load of any kind on this beam lies outside
                    // its length.
                    bool has_loads_out_of_range = 
                        forceLoads.any(__ => !__.Item2) ||
                        momentLoads.any(__ => !__.Item2) ||
                        distributedLoads.any(__ => !__.Item2);
                    
                    // Only in-range loads are kept, in the order force, moment, then distributed.
                    FrameLoad[] loads = forceLoads.concat(momentLoads).concat(distributedLoads).filter(__ => __.Item2).map(__ => __.Item1).toArray();

                    return (has_loads_out_of_range,
                        new beam_input
                        {
                            node0 = nodesLookup[connection.nodeA],
                            node1 = nodesLookup[connection.nodeB],

                            hinge0 = connection.hingeA,
                            hinge1 = connection.hingeB,

                            I = beamModel.crossSection.momentOfInertia.ValueInDefaultUnits.approx(),
                            area = beamModel.crossSection.area.ValueInDefaultUnits.approx(),
                            
                            E = beamModel.material.elasticModulus.ValueInDefaultUnits.approx(),

                            shearArea = null,
                            modulusG = null,
                        },
                        loads
                    );
                }).toArray();
            // The out array follows frame.nodes order, so entry i describes solver node i.
            modelNodes = nodes.map(pair => (pair.node_id, pair.restrained_points)).toArray();

            // The beams and loads arrays are parallel, one entry per connection, so loads[i]
            // belongs to beams[i]. The flag is true if any beam dropped a load.
            return (
                beam_connections.any(pair => pair.has_loads_out_of_range),
                new frame_input
                {
                    nodes = nodes.map(pair => pair.restrained_points).toArray(),
                    beams = beam_connections.map(pair => pair.beam).toArray(),
                    loads = beam_connections.map(pair => pair.loads).toArray()
                });
        }

    }
}
