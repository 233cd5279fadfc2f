/*
 * Solves a plane frame by the direct stiffness method, with three degrees of freedom per node (x,
 * y and rotation about z) stored at indices 3k, 3k+1 and 3k+2. solve first computes beam geometry
 * and per-beam state. It then assembles the global stiffness matrix and a load vector made of node
 * loads minus beam-load contributions. Restrained degrees of freedom are fixed before the system
 * is solved for displacements, and beam end forces and node reactions are derived from those
 * displacements. The per-beam state array is shared by every step, so its order must match
 * model.beams throughout.
 */
using ixtaro.frame.model;
using ixtaro.numerics;
using frame.model.solver;
using jalrofen.util.collections;

namespace ixtaro.frame.solver {
    internal partial class solver {
        public static frame_solution? solve(frame_input model) {
            var nodes = model.nodes;
            // computed[i] and state[i] stay index-aligned with model.beams, and every later step
            // looks them up by beam position.
            var computed = model.beams.map(beam => beam.calculateValues(nodes)).toArray();
            var state = model.beams.map((beam, i) => stiffness_matrix.initialize(beam, model.getBeamType(i), computed[i])).toArray();
            var stiffnessMatrix = buildStiffnessMatrix(in model, in state);
            var nodeLoads = computeNodeLoads(in model);
            var beamLoads = computeBeamLoads(in model, in state);
            // applyRestraints edits stiffnessMatrix in place through ref and returns the matching
            // load vector, so the two form one consistent system only after this call.
            var loadVector = applyRestraints(in model, in nodeLoads, in beamLoads, ref stiffnessMatrix);
            // A matrix with no rows has nothing to solve, and a null from trySolve is likewise
            // passed on as a null solution.
            if (stiffnessMatrix.Length == 0) return null;
            var nodeDisplacements = Matrix.trySolve(in stiffnessMatrix, in loadVector);
            if (nodeDisplacements == null) return null;

            //map approx to small engineering inaccuracies
            nodeDisplacements = nodeDisplacements.map(a => a.value.approx()).toArray();

            // state[i] is passed by ref, and calculateNodeReactions and buildOutput below read
            // state[i].displacementForces, so this step must run first.
            var results = model.beams.map((beam, i) => beam_solver_calculation.calculateResultingVectors(in beam, ref state[i], in nodeDisplacements)).toArray();
            // nodeLoads.values are the raw applied loads, not the load vector that restraints have
            // zeroed.
            var nodeReactions = calculateNodeReactions(in model, in state, nodeLoads.values);
            return solver_output_builder.buildOutput(in model, computed, state, results, nodeReactions, nodeDisplacements);
        }

        /// <summary>
        /// Node k uses indices 3k (x), 3k+1 (y) and 3k+2 (rotation), so node 2 maps to 6, 7 and 8.
        /// </summary>
        private static int dof(in frame_input model) => 3 * model.nodes.Length;

        private static NumericVector computeNodeLoads(in frame_input model) {
            NumericValue[] nodeLoads = new NumericValue[dof(in model)];
            foreach ((node node, int index) in model.nodes.map((a, index) => (a, index))) {
                int resultIndex = 3 * index;
                // A load component that is absent counts as zero.
                nodeLoads[resultIndex] = node.fx?.approx() ?? 0;
                nodeLoads[resultIndex + 1] = node.fy?.approx() ?? 0;
                nodeLoads[resultIndex + 2] = node.momz?.approx() ?? 0;
            }
            return NumericVector.ofValues(nodeLoads);
        }

        private static NumericVector computeBeamLoads(in frame_input model, in beam_solver_internal_state[] state) {
            NumericValue[] beamLoads = new NumericValue[dof(in model)];
            foreach ((beam_input beam, var i) in model.beams.map((beam, i) => (beam, i))) {
                // The transposed rotation matrix turns the beam's six local end loads into global
                // axes.
                var r1 = state[i].rotationMatrix.transpose().mul(state[i].localAppliedLoads.toMatrix()).toVector();
                // Entries 0-2 belong to node0 and entries 3-5 to node1, and += lets beams that
                // share a node add up.
                beamLoads[3 * beam.node0] += r1[0];
                beamLoads[3 * beam.node0 + 1] += r1[1];
                beamLoads[3 * beam.node0 + 2] += r1[2];

                beamLoads[3 * beam.node1] += r1[3];
                beamLoads[3 * beam.node1 + 1] += r1[4];
                beamLoads[3 * beam.node1 + 2] += r1[5];
            }
            return NumericVector.ofValues(beamLoads);
        }

        private static void addStiffnessOfBeam(in beam_input beam, in beam_solver_internal_state state, ref NumericValue[][] stiffnessMatrix) {
            // Global beam stiffness is R^T (K + S) R, so the springs act along the beam's local
            // axes.
            var vals = state.rotationMatrix.transpose().mul(state.stiffnessMatrix.add(state.springMatrix)).mul(state.rotationMatrix);
            var indices = new int[] { 3 * beam.node0, 3 * beam.node0 + 1, 3 * beam.node0 + 2, 3 * beam.node1, 3 * beam.node1 + 1, 3 * beam.node1 + 2 };
            for (int i = 0; i < 6; i++) {
                for (int j = 0; j < 6; j++) {
                    // Scatters the 6x6 block into the global rows and columns of both end nodes,
                    // adding to what other beams put there.
                    stiffnessMatrix[indices[i]][indices[j]] += vals[i][j];
                }
            }
        }

        private static NumericValue[] applyRestraints(in frame_input model, in NumericVector nodeLoads, in NumericVector beamLoads, ref NumericValue[][] stiffnessMatrix) {
            var loadVector = (nodeLoads - beamLoads).values;
            foreach ((node node, var nodeIndex) in model.nodes.map((a, index) => (a, index))) {
                applyRestraintsOfNode(in model, ref stiffnessMatrix, in node, in nodeIndex, ref loadVector);
            }
            return loadVector;
        }

        private static void applyRestraintsOfNode(in frame_input model, ref NumericValue[][] stiffnessMatrix, in node node, in int nodeIndex, ref NumericValue[] loadVector) {
            int dCount = dof(in model);
            bool isFullyHinged = solver.isFullyHinged(in model, in nodeIndex);
            int x = 3 * nodeIndex;
            int y = 3 * nodeIndex + 1;
            int zt = 3 * nodeIndex + 2;
            // Each restrained degree of freedom gets a zeroed row and column, a diagonal of 1 and
            // a zero load, so its solved displacement is exactly zero and no other equation
            // depends on it; the matrix keeps its size, so 3k indexing still holds.
            if (node.restraintX) {
                for (int i = 0; i < dCount; i++) {
                    if (x == i) {
                        stiffnessMatrix[x][x] = 1;
                    } else {
                        stiffnessMatrix[x][i] = 0;
                        stiffnessMatrix[i][x] = 0;
                    }
                }
                loadVector[x] = 0;
            }
            if (node.restraintY) {
                for (int i = 0; i < dCount; i++) {
                    if (y == i) {
                        stiffnessMatrix[y][y] = 1;
                    } else {
                        stiffnessMatrix[y][i] = 0;
                        stiffnessMatrix[i][y] = 0;
                    }
                }
                loadVector[y] = 0;
            }
            // Where every beam at a node is hinged, all beam contributions to its rotation row are
            // zero, so fixing the rotation keeps that equation from being empty.
            if (node.restraintZRotation || isFullyHinged) {
                for (int i = 0; i < dCount; i++) {
                    if (zt == i) {
                        stiffnessMatrix[zt][zt] = 1;
                    } else {
                        stiffnessMatrix[zt][i] = 0;
                        stiffnessMatrix[i][zt] = 0;
                    }
                }
                loadVector[zt] = 0;
            }
        }

        /// <summary>
        /// Returns true when no beam meets the node at an unhinged end, which includes a node with
        /// no beams at all.
        /// </summary>
        private static bool isFullyHinged(in frame_input model, in int nodeIndex) {
            foreach (beam_input beam in model.beams) {
                if (((beam.node0 == nodeIndex) && !beam.hinge0) || ((beam.node1 == nodeIndex) && !beam.hinge1)) {
                    return false;
                }
            }
            return true;
        }

        private static NumericValue[] calculateNodeReactions(in frame_input model, in beam_solver_internal_state[] state, in NumericValue[] appliedNodeLoads) {
            int dCount = dof(in model);
            NumericValue[] result = new NumericValue[dCount];
            foreach ((beam_input beam, var i) in model.beams.map((beam, i) => (beam, i))) {
                // The beam's end forces, its local applied loads plus displacement forces, are
                // rotated into global axes and summed at each end node.
                var v = ((NumericVector)state[i].localAppliedLoads + state[i].displacementForces).values.toMatrix();
                var m = state[i].rotationMatrix.transpose().mul(v).toVector();
                result[3 * beam.node0] += m[0];
                result[3 * beam.node0 + 1] += m[1];
                result[3 * beam.node0 + 2] += m[2];

                result[3 * beam.node1] += m[3];
                result[3 * beam.node1 + 1] += m[4];
                result[3 * beam.node1 + 2] += m[5];
            }
            for(int i = 0; i < dCount; i++) {
                // Taking the applied node loads away from the summed beam end forces leaves the
                // reaction at each degree of freedom.
                result[i] -= appliedNodeLoads[i];
            }
            return result;
        }
    }
}
