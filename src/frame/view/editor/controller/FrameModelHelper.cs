/*
 * Edits a structural frame of nodes and beam connections by returning new records built with
 * `with` expressions instead of changing the input models. addAndPersistConnection creates any
 * missing end nodes and builds a beam design. It saves the design's cross-section before the
 * design itself, then links the design to the frame as a connection. Deleting a connection or node
 * prunes nodes that no longer carry any beam. moveNodeAndPersistBeam, mergeNode and trySplitNode
 * work on FrameViewModel and rebuild frame.connections and beams from one mapped sequence, so both
 * come out in connection order. maybeReevaluateMaterialProps derives beam length from two nodes
 * and hands it to the material evaluator.
 */
using System;
using System.Linq;
using frame.model.file;
using frame.view.client;
using jalrofen.app;
using jalrofen.config;
using jalrofen.util;
using jalrofen.util.collections;
using jalrofen.utils;
using ixtaro.numerics;
using ixtaro.shafter.view;
using ixsavo.model.design;
using ixsavo.view.client;

#nullable enable
namespace frame.view.editor.controller
{
    static class FrameModelHelper
    {
        /// <summary>
        /// Adds the specified connection to the frame and commits it to persistence
        /// Returns the updated frame and the new beam design data.
        /// </summary>
        /// <returns>(Updated frame, new beam design)</returns>
        public static (FrameDesignFile frame, BeamAnalysisModel newBeamDesign) addAndPersistConnection(
            string collection,
            FrameDesignFile frameModel,
            (string id, vector_with_units position) a,
            (string id, vector_with_units position) b,
            user_context userContext,
            template_beam beamProps,
            LightweightUserUnitsFacade userUnits,
            bool initHinged
        )
        {
            // A null id marks an endpoint as a new node at the given position, and it gets a fresh
            // id here. A non-null id must name a node already in frameModel.nodes.
            var nodeAId = a.id ?? UuidService.randomBase64Uuid();
            var nodeBId = b.id ?? UuidService.randomBase64Uuid();

            // Only endpoints without an id are appended, so passing two existing ids adds no node
            // and passing two nulls adds two.
            var nodes = frameModel.nodes
                .concat(a.id == null ? new[] { new frame_node { id = nodeAId, location = a.position } } : Array.Empty<frame_node>())
                .concat(b.id == null ? new[] { new frame_node { id = nodeBId, location = b.position } } : Array.Empty<frame_node>())
                .toArray();

            // The lookup covers existing and new nodes alike, so both endpoint kinds resolve the
            // same way. An existing id that is absent from the frame has no entry here.
            var nodesLookup = nodes.map(m => (m.id, m)).toDictionary();

            var nodeA = nodesLookup[nodeAId];
            var nodeB = nodesLookup[nodeBId];

            var material = maybeReevaluateMaterialProps(
                    beamProps.geometry,
                    beamProps.material,
                    beamProps.section,
                    userUnits,
                    nodeA,
                    nodeB);

            // This fresh id names the cross-section store path and also becomes the connection id.
            BeamAnalysisModel newBeamDesign = new BeamAnalysisFile
            {
                id = UuidService.randomBase64Uuid(),
                version = "6.1",
                crossSection = beamProps.geometry,
                material = material ?? beamProps.material,
                limits = new limits_model(),
                applyBeamWeight = beamProps.enableWeight
            };

            // Make sure nodeA is the leftmost node
            if (nodeA.location.x.ValueInDefaultUnits > nodeB.location.x.ValueInDefaultUnits)
            {
                // Only the ids are swapped, which orients the stored connection left to right;
                // equal x values keep the given order. nodeA and nodeB are not swapped, but they
                // are not read after this.
                MathUtils.swap(ref nodeAId, ref nodeBId);
            }

            // We need to save the section model before we save the beam itself. Otherwise we'll end up with a stranded bean design.

            if (beamProps.section != null)
            {
                // The path nests the section under the collection, the frame id and the new beam
                // id, so it must be built after newBeamDesign has its id.
                CrossSectionStoreClient.save(
                        $"{collection}/{frameModel.id}/frame-beam/{newBeamDesign.id}/cross-section",
                        beamProps.section,
                        userContext);
            }

            // The committed design replaces the local one, so the connection below records the
            // revision the store returned.
            newBeamDesign = FrameDesignStoreClient.commitAndSave(
                    collection,
                    frameModel.id,
                    newBeamDesign,
                    userContext);

            // A new frame record is returned with both hinges set from initHinged; frameModel
            // itself keeps its old nodes and connections.
            return (
                frameModel with
                {
                    nodes = nodes,
                    connections = frameModel.connections.concat(new[] { new frame_connection
                    {
                        id = newBeamDesign.id,
                        revision = newBeamDesign.revision,
                        nodeA = nodeAId,
                        nodeB = nodeBId,
                        hingeA = initHinged,
                        hingeB = initHinged,
                    }}).toArray()
                },
                newBeamDesign
            );
        }

        /// <summary>
        /// An unknown id returns the model unchanged. SingleOrDefault throws if more than one
        /// connection shares the id.
        /// </summary>
        public static FrameDesignFile deleteConnectionAndCleanUpNodes(FrameDesignFile model, string id)
        {
            var match = model.connections.filter(a => a.id == id).SingleOrDefault();
            if (match == null) return model;

            var newConnections = model.connections.filter(a => a.id != id).toArray();
            // Only the deleted beam's endpoints are candidates for removal, so nodes attached to
            // no beam before the call are kept.
            var nodesFromDeletedBeam = new [] { match.nodeA, match.nodeB };

            var nodes = _cleanUpNodes(model.nodes, newConnections, nodesFromDeletedBeam);

            return model with { connections = newConnections, nodes = nodes };
        }

        /// <summary>
        /// Returns array of nodes with all nodes that are no longer attached to any beams removed.
        /// </summary>
        private static frame_node[] _cleanUpNodes(
                frame_node[] nodes,
                frame_connection[] newConnections,
                string[] nodesFromDeletedBeam)
        {
            // Holds every node id still referenced by a remaining connection.
            var nodesStillInGraph = newConnections.flatMap(a => new[] { a.nodeA, a.nodeB }).distinct().ToHashSet();

            // A node is dropped only if it was an endpoint of the deleted beam and no remaining
            // connection uses it. With beams A–B and B–C, deleting A–B removes A and keeps B.
            return nodes.filter(a =>
                    !(nodesFromDeletedBeam.Contains(a.id) && !nodesStillInGraph.Contains(a.id))
            ).toArray();
        }

        /// <summary>
        /// Each connection touching the node is deleted in turn. The node then goes through
        /// cleanup, since it was an endpoint of every deleted beam. A node with no connections
        /// stays in the model.
        /// </summary>
        public static FrameDesignFile tryDeleteNode(FrameDesignFile model, string id)
        {
            // toArray takes a snapshot before the loop, and each delete starts from the model
            // produced by the previous one.
            model.connections
                    .filter(a => a.nodeA == id || a.nodeB == id)
                    .toArray()
                    .forEach(a => model = deleteConnectionAndCleanUpNodes(model, a.id));

            return model;
        }

        /// <summary>
        /// Moves beam from old position to new position, and saves new position to model. The revision is updated.
        /// 
        /// Note that this function makes no attempt to update previously calculated beam designs. You want to do
        /// that afterwards if it matters.
        /// </summary>
        public static FrameViewModel moveNodeAndPersistBeam(
                string frameCollection,
                FrameViewModel model,
                string nodeId,
                vector_with_units? maybePosition,
                user_context userContext,
                bool commit
            )
        {
            // With a null position no node moves, but connections at nodeId are still re-evaluated
            // and, if commit is set, saved.
            var nodes = model.frame.nodes.map(node => node.id == nodeId && maybePosition != null
                        ? node with { location = maybePosition.Value }
                        : node).toArray();

            var nodesLookup = nodes.map(a => (a.id, a)).toDictionary();

            // Keys designs by their id, and every connection id must have a design here for the
            // lookup below to succeed.
            var beamDesignLookup = model.beams.map(a => (a.Item1.id, a)).toDictionary();

            // Each connection is paired with a flag for whether it touches the moved node. The
            // index overload is used to read model.beams[index], which relies on beams being in
            // connection order.
            var newConnectionsAndBeams = model.frame.connections.map(
                    a => (a.nodeA == nodeId || a.nodeB == nodeId, a)).map(
                    (a, index) =>
                    {
                        var (design, section) = beamDesignLookup[a.Item2.id];

                        // Beams that don't touch the node keep their design and revision.
                        if (!a.Item1) return (a.Item2, (design, section)); // Unchanged beam

                        var nodeA = nodesLookup[a.Item2.nodeA];
                        var nodeB = nodesLookup[a.Item2.nodeB];

                        // Length comes from the updated node positions, because the lookup was
                        // built from the already-moved nodes.
                        var material = maybeReevaluateMaterialProps(
                            design.crossSection,
                            design.material,
                            model.beams[index].Item2,
                            (LightweightUserUnitsFacade)model.frame.format.units,
                            nodeA,
                            nodeB);

                        // A null result keeps the design's current material.
                        design.material = material ?? design.material;

                        // Without commit the design is returned unsaved, so the connection keeps
                        // its old revision.
                        var newBeam = commit ?
                                FrameDesignStoreClient.commitAndSave(frameCollection, model.frame.id, design, userContext)
                                : design;

                        // The connection revision is taken from the saved design, so the two stay
                        // in step after a commit.
                        return (
                            a.Item2 with { revision = newBeam.revision },
                            (newBeam, section)
                        );
                    }
            ).toArray();

            return model with
            {
                frame = model.frame with
                        {
                            nodes = nodes,
                            connections = newConnectionsAndBeams.map(a => a.Item1).toArray()
                        },
                beams = newConnectionsAndBeams.map(a => a.Item2).toArray()
            };
        }

        /// <summary>
        /// Repoints every connection end at oldId to newId without persisting anything. newId is
        /// not added to the node list here.
        /// </summary>
        public static FrameViewModel mergeNode(FrameViewModel model, string oldId, string newId)
        {
            var beamDesignLookup = model.beams.map(a => (a.Item1.id, a)).toDictionary();

            var newConnectionsAndBeams = model.frame.connections.map(
                    connection =>
                    {
                        // Connections not touching oldId pass through unchanged.
                        if (connection.nodeA != oldId && connection.nodeB != oldId) return (false, connection);

                        // Either end matching oldId is replaced, so the beam's other end is kept.
                        var merged = (true, connection with { nodeA = connection.nodeA == oldId ? newId : connection.nodeA,
                                                              nodeB = connection.nodeB == oldId ? newId : connection.nodeB });

                        // Keep the original connection if merging would give it a length of 0.
                        if (merged.Item2.nodeA == merged.Item2.nodeB) return (false, connection);

                        return merged;
                    }
            ).map(
                    a =>
                    {
                        var (design, section) = beamDesignLookup[a.Item2.id];
                        return (a.Item2, (design, section));
                    }
            ).toArray();

            var oldNodeStillReferenced = newConnectionsAndBeams.flatMap(
                    beam =>
                    {
                        return new[] { beam.Item1.nodeA, beam.Item1.nodeB };
                    }).Contains(oldId);

            // The old node is dropped only when no connection references it. Merging Y into Z with
            // beams X–Y and Y–Z keeps Y–Z as it is, so Y survives.
            var nodes = model.frame.nodes.filter(a => a.id != oldId || oldNodeStillReferenced).toArray();

            return model with
            {
                frame = model.frame with
                        {
                            nodes = nodes,
                            connections = newConnectionsAndBeams.map(a => a.Item1).toArray()
                        },
                beams = newConnectionsAndBeams.map(a => a.Item2).toArray()
            };
        }

        /// <summary>
        /// Returns the id of the node that the target beam's end now uses, together with the
        /// updated model.
        /// </summary>
        public static (string id, FrameViewModel model) trySplitNode(
                string frameCollection,
                FrameViewModel model,
                string targetBeamId,
                string oldId,
                vector_with_units newLocation,
                user_context userContext
        )
        {
            // Counts the beams at oldId other than the target to decide whether a split is needed.
            if (model.frame.connections.filter(a => a.id != targetBeamId && (a.nodeA == oldId || a.nodeB == oldId)).Count() == 0)
            {
                // If targetBeamId is the only beam connected to oldId, just try moving the node as if we clicked elsewhere
                // in the middle of the beam.

                var newModel = moveNodeAndPersistBeam(frameCollection, model, oldId, newLocation, userContext, false);
                // Moves the shared node with commit false, so nothing is saved, and keeps oldId as
                // the end's id.
                return (oldId, newModel);
            }
            else
            {
                // Else we split the node into a newly created node

                var newId = UuidService.randomBase64Uuid();

                // The new node is appended, and oldId stays because other beams still use it.
                var nodes = model.frame.nodes.concat(new[] { new frame_node { id = newId, location = newLocation } }).toArray();

                var beamDesignLookup = model.beams.map(a => (a.Item1.id, a)).toDictionary();

                // Only the target beam's ends at oldId are repointed, and designs are carried over
                // unsaved.
                var newConnectionsAndBeams = model.frame.connections.map(
                        connection => connection.id != targetBeamId
                            ? (false, connection)
                            : (true, connection with { nodeA = connection.nodeA == oldId ? newId : connection.nodeA,
                                                       nodeB = connection.nodeB == oldId ? newId : connection.nodeB })).map(
                        a =>
                        {
                            var (design, section) = beamDesignLookup[a.Item2.id];
                            return (a.Item2, (design, section));
                        }
                ).toArray();

                return (newId, model with
                    {
                        frame = model.frame with { nodes = nodes, connections = newConnectionsAndBeams.map(a => a.Item1).toArray() },
                        beams = newConnectionsAndBeams.map(a => a.Item2).toArray()
                    });
            }
        }

        /// <summary>
        /// Flips hingeA when nodeId is the connection's nodeA, otherwise hingeB when it is nodeB.
        /// If nodeId is neither end, or the connection id doesn't match, the connection is
        /// unchanged.
        /// </summary>
        public static FrameDesignFile toggleHinge(FrameDesignFile model, string connectionId, string nodeId) =>
            model with
            {
                connections = model.connections.map(connection => connection.id == connectionId ? (
                        connection.nodeA == nodeId ? connection with { hingeA = !connection.hingeA } :
                        connection.nodeB == nodeId ? connection with { hingeB = !connection.hingeB } :
                        connection) : connection)
                        .toArray(),
            };

        /// <summary>
        /// Flips constraintX on the node with this id; an unknown id yields an unchanged copy.
        /// </summary>
        public static FrameDesignFile toggleNodeConstraintX(FrameDesignFile model, string nodeId) =>
            model with
            {
                nodes = model.nodes.map(node => node.id == nodeId ? (
                            node with { constraintX = !node.constraintX }) : node
                        ).toArray(),
            };

        /// <summary>
        /// Same as the X toggle, applied to constraintY.
        /// </summary>
        public static FrameDesignFile toggleNodeConstraintY(FrameDesignFile model, string nodeId) =>
            model with
            {
                nodes = model.nodes.map(node => node.id == nodeId ? (
                            node with { constraintY = !node.constraintY }) : node
                        ).toArray(),
            };

        /// <summary>
        /// Same pattern, applied to rotationConstraintZ.
        /// </summary>
        public static FrameDesignFile toggleNodeConstraintRotationZ(FrameDesignFile model, string nodeId) =>
            model with
            {
                nodes = model.nodes.map(node => node.id == nodeId ? (
                            node with { rotationConstraintZ = !node.rotationConstraintZ }) : node
                        ).toArray(),
            };

        /// <summary>
        /// Returns null when the evaluator decides no change is needed, and callers then keep the
        /// existing material.
        /// </summary>
        static material_model? maybeReevaluateMaterialProps(
                geometry_model geometry,
                material_model material,
                PersistedCrossSectionModel? section,
                LightweightUserUnitsFacade userUnits,
                frame_node nodeA,
                frame_node nodeB)
        {
            // The angle is discarded. `!.Value` throws if the length computation returns null.
            var (length, _) = FrameBeamClient.computeBeamLengthAndAngle(
                    nodeA, nodeB, userUnits.dataRef)!.Value;

            // Length is passed in default units. A material without a reference is treated as
            // auto-selected, because the `?? true` supplies true.
            return EvaluateMaterialClient.maybeReevaluateMaterialProps(
                    material,
                    section,
                    geometry,
                    length.ValueInDefaultUnits,
                    userUnits,
                    material.reference?.autoSelected ?? true);
        }
    }
}
