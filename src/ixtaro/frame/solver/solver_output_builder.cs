/*
 * Packs the solver's arrays into a frame_solution. The flat reaction and displacement arrays,
 * three entries per node, are split into one record per node. Each beam gets two end-force records
 * along with its computed values and deflection results. All inputs are read by the node and beam
 * positions of model, so they must share that order.
 */
using ixtaro.frame.model;
using ixtaro.numerics;
using frame.model.solver;

using jalrofen.util.collections;

namespace ixtaro.frame.solver {
    internal static class solver_output_builder {
        public static frame_solution? buildOutput(in frame_input model, beam_computed[] computed, beam_solver_internal_state[] state, beam_deflection[] results, NumericValue[] nodeReactions, NumericValue[] nodeDisplacements) {
            // Node k reads entries 3k to 3k+2 of both arrays, so node 1 reads 3, 4 and 5.
            var nodes = model.nodes.map((_, index) => {
                var nodeReactions2 = new node_reaction_results {
                    fx = nodeReactions[3 * index],
                    fy = nodeReactions[3 * index + 1],
                    mz = nodeReactions[3 * index + 2]
                };
                var nodeDisplacements2 = new NumericValue[] {
                    nodeDisplacements[3 * index],
                    nodeDisplacements[3 * index + 1],
                    nodeDisplacements[3 * index + 2]
                };
                return new node_solution {
                    reactions = nodeReactions2,
                    displacements = nodeDisplacements2
                };
            }).toArray();
            var beams = model.beams.map((_, i) => {
                // Beam end forces stay in the beam's local axes; calculateNodeReactions rotates
                // the same sum, but this one is not rotated.
                var beamReactions = (NumericVector)state[i].localAppliedLoads + state[i].displacementForces;
                // a is the node0 end (entries 0-2) and b the node1 end (entries 3-5).
                var beamReactions0 = new node_reaction_results {
                    fx = beamReactions[0],
                    fy = beamReactions[1],
                    mz = beamReactions[2]
                };
                var beamReactions1 = new node_reaction_results {
                    fx = beamReactions[3],
                    fy = beamReactions[4],
                    mz = beamReactions[5]
                };
                return new beam_solution {
                    a = beamReactions0,
                    b = beamReactions1,
                    computed = computed[i],
                    results = results[i]
                };
            }).toArray();
            var solution = new frame_solution() {
                nodes = nodes, beams = beams
            };
            // Always non-null here, even though the return type is nullable.
            return solution;
        }
    }
}
