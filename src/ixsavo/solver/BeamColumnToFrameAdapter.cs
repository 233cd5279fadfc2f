/*
 * Solves a continuous beam by cutting it into spans, rebuilding those spans as a planar frame and
 * running a frame solver on it. The frame has nodes on the x axis and one beam element per span.
 * Results come back as per-span equations, support reactions keyed by constraint, and equilibrium
 * sanity flags. If the frame solver throws or returns no solution, span equations come from a
 * legacy routine instead and hints about adding supports are set. transform and its helpers build
 * the frame input so that span index i joins nodes i and i+1.
 */
namespace ixsavo.solver;

using System;
using jalrofen.util.collections;
using ixsavo.model.equations;
using ixsavo.model.matrix;
using ixsavo.model.solver;
using ixtaro.frame.model;
using ixtaro.frame.solver;
using ixtaro.numerics;

internal static class BeamColumnToFrameAdapter
{
    public static internal_solver_output solve(solver_input solverInput)
    {
        // Partitions are built once and reused for the frame input, the equations and the mapping
        // of solver nodes back to constraints, so all these index sequences stay aligned.
        var input = SolverInputUtils.generateMatrixMethodInput(solverInput);
        var partitions = Partitioner.createSolutionSetup(input);
        // Copies of each partition without equations; eqs is attached later with a
        // with-expression, from either the frame results or the legacy fallback.
        var subProblems = partitions.map(__ => new equation_source
            {
                left = __.left,
                right = __.right,
                E = __.E,
                I = __.I,
                L = __.L,
                isLast = __.isLast,
                isCantilever = __.isCantilever
            })
            .toArray();
        var frameInput = transform(partitions);
        frame_solution? frameSolution;
        var fatalError = false;
        try
        {
            frameSolution = solver.solve(frameInput);
        }
        catch (Exception e)
        {
            // A solver exception is reported and swallowed; fatalError records that the failure
            // was a throw rather than a null result.
            jalrofen.system.ExceptionReportHelper.report(e, "fsa-s-131", "silenced-try-catch-exception", 1);
            fatalError = true;
            frameSolution = null;
        }

        if (frameSolution == null)
        {
            // Support hints: beams with no restrained node ask for one support, and beams with
            // some restraint already present ask for more supports. Neither hint is set when there
            // are no beams.
            var displayAddOneSupport = frameInput.beams.Length > 0;
            var displayAddTwoSupports = frameInput.nodes.map(a => a.restraintX || a.restraintY || a.restraintZRotation).any(a => a);
            // Legacy equations use each partition's own loads, indexed the same way as
            // subProblems.
            return new internal_solver_output
            {
                subProblems = subProblems.map((subProblem, index) => subProblem with { eqs = ixsavo.equations.LegacyEquations.getEquations(subProblem.left, subProblem.right, subProblem.E, subProblem.I, partitions[index].loads).toArray() }).toArray(),
                solverFailure = true,
                fatalError = fatalError,
                displayAddOneSupport = displayAddOneSupport && !displayAddTwoSupports,
                displayAddMoreSupports = displayAddOneSupport && displayAddTwoSupports
            };
        }

        // Node i is the left end of partition i, and the extra final node is the right end of the
        // last partition. For example, three spans give nodes 0 to 3, and node 3 maps to
        // partitions[2].right.
        var supportReactionsV2 = frameSolution.Value.nodes
            .map((nodeResults, index) =>
            {
                var result = new column_beam_node_results
                {
                    fx = nodeResults.reactions.fx,
                    fy = nodeResults.reactions.fy,
                    mz = nodeResults.reactions.mz,
                    displacements = nodeResults.displacements
                };
                // Only the final node can reach index partitions.Length, and reading
                // partitions[index] there would run past the array.
                if (index == partitions.Length)
                {
                    return (
                        partitions[index - 1].rightConstraint.constraintId,
                        index,
                        partitions[index - 1].right,
                        result
                    );
                }
                return (
                    partitions[index].leftConstraint.constraintId,
                    index,
                    partitions[index].left,
                    result
                );
            })
            .toArray();
        // Equations per span are built from the same partitions, so eqs[index] lines up with
        // subProblems below.
        var eqs = FrameToEquationAdapter.getEquations(partitions, frameSolution.Value);
        // Balances the user loads plus any computed loads (none when maybeComputed is null)
        // against the reactions converted to legacy form. Item1 flags a force imbalance and Item2
        // a moment imbalance.
        var checksums = BeamResultsVerify.checkEquilibriums(solverInput.beamLength, solverInput.loads.concat(solverInput.maybeComputed ?? Array.Empty<LoadPrimitive>()).toArray(), ixsavo.calculation.DesignCalculation.convertToLegacy(supportReactionsV2));

        return new internal_solver_output
        {
            subProblems = subProblems.map((subProblem, index) => subProblem with { eqs = eqs[index] }).toArray(),
            supportReactionsV2 = supportReactionsV2,
            forceSanityCheckFailure = checksums.Item1,
            momentSanityCheckFailure = checksums.Item2
        };
    }

    private static frame_input transform(sub_problem_input[] partitions)
    {
        // Each partition adds its left constraint as a node, and the partition flagged isLast adds
        // its right one too, so neighbouring spans share one node. All nodes sit at y = 0 with any
        // vertical settlement carried over.
        var frameNodes = partitions.flatMap((p, index) => p.isLast
                ? new[] { p.leftConstraint, p.rightConstraint }
                : new[] { p.leftConstraint })
            .map((p, index) =>
            {
                var (restraintX, restraintY, restraintZRotation) = restraints(p.ConstraintType);
                return new node
                {
                    x = p.Location,
                    y = 0,
                    restraintX = restraintX,
                    restraintY = restraintY,
                    restraintZRotation = restraintZRotation,
                    settlementY = p.settlementY
                };
            })
            .toArray();
        // Beam index joins node index and index+1, which matches the node order only while
        // partitions run left to right and the last one is flagged isLast. A hinge flag releases
        // moment at that end, and spring constants come from each end's constraint.
        var frameBeams = partitions.map((p, index) =>
            {
                var hinge0 = isHinge(p.leftConstraint.ConstraintType);
                var hinge1 = isHinge(p.rightConstraint.ConstraintType);
                var springConstant0 = p.leftConstraint.springConstant.pure();
                var springConstant1 = p.rightConstraint.springConstant.pure();
                return new frame.model.solver.beam_input
                {
                    E = p.E,
                    I = p.I,
                    area = p.A,
                    shearArea = null,
                    modulusG = null,
                    node0 = index,
                    node1 = index + 1,
                    hinge0 = hinge0,
                    hinge1 = hinge1,
                    spring1 = springConstant0,
                    spring2 = springConstant1
                };
            })
            .toArray();
        var frameLoads = partitions.map((p, index) =>
            {
                // Loads are placed relative to the span start p.left. Only entries flagged hasLoad
                // are kept, in the order forces, moments, then distributed loads.
                var beamLoads = transformLoads(p.left, p.loads);
                return beamLoads.Item1.concat(beamLoads.Item2).concat(beamLoads.Item3).filter(a => a.Item2).map(a => a.Item1).toArray();
            })
            .toArray();
        return new frame_input
        {
            nodes = frameNodes,
            beams = frameBeams,
            loads = frameLoads
        };
    }

    /// <summary>
    /// Only "gerber" and "hinge" release moment at a beam end. Any other unlisted type throws
    /// NotImplementedException, as it does in restraints.
    /// </summary>
    private static bool isHinge(string constraintType)
    {
        return constraintType switch
        {
            "fixed" or
            "pin" or
            "weld" or
            "spring" or
            "floating" or
            "vertical_roller" or
            "horizontal_roller" => false,
            "gerber" or
            "hinge" => true,
            _ => throw new NotImplementedException()
        };
    }

    /// <summary>
    /// Node restraints per type: fixed holds all three; pin and hinge hold both translations but
    /// not rotation. vertical_roller holds only x and horizontal_roller only y. Spring, floating,
    /// gerber and weld hold nothing at the node.
    /// </summary>
    private static (bool restraintX, bool restraintY, bool restraintZRotation) restraints(string constraintType)
    {
        return constraintType switch
        {
            "fixed" => (true, true, true),
            "spring" => (false, false, false),
            "floating" or "gerber" or "weld" => (false, false, false),
            "pin" or "hinge" => (true, true, false),
            "vertical_roller" => (true, false, false),
            "horizontal_roller" => (false, true, false),
            _ => throw new NotImplementedException()
        };
    }

    private static (
            (frame.model.solver.FrameLoad, bool hasLoad)[], (frame.model.solver.FrameLoad, bool hasLoad)[], (frame.model.solver.FrameLoad, bool hasLoad)[],
            bool empty
            ) transformLoads(double beamA, LoadPrimitive[] loads)
    {
        // Point forces default to angle π/2 when none is given. Positions shift by beamA, so a
        // force at 7 on a span starting at 4 lands at 3.
        var forces = loads
            .filter(__ => __.loadType == "force")
            .map(__ => new beam_force_load
            {
                angle = __._angle ?? Math.PI / 2,
                magnitude = __._magnitude,
                position = __.Position - beamA
            })
            .map(a => ((frame.model.solver.FrameLoad)a, true))
            .toArray();
        // Moment magnitudes are sign-flipped when handed to the frame model.
        var moments = loads
            .filter(__ => __.loadType == "moment")
            .map(__ => new beam_moment_load
            {
                magnitude = -1 * __.Value,
                position = __.Position - beamA
            })
            .map(a => ((frame.model.solver.FrameLoad)a, true))
            .toArray();
        var distLoads = loads
            .filter(__ => __.loadType == "distributed")
            .map(__ =>
            {
                var point = (__.Position, __._magnitude);
                var pointB = (__.PositionB, __._magnitude2);
                // Endpoints swap together with their magnitudes so that position ≤ position2. For
                // example, start 6 (magnitude 2) and end 4 (magnitude 5) become start 4 (5) and
                // end 6 (2).
                if (pointB.Item1 < point.Item1)
                {
                    jalrofen.utils.MathUtils.swap(ref point, ref pointB);
                }

                return new beam_distributed_load
                {
                    angle = __._angle ?? Math.PI / 2,
                    magnitude = point.Item2,
                    magnitude2 = pointB.Item2,
                    position = point.Item1 - beamA,
                    position2 = pointB.Item1 - beamA
                };
            })
            .map(a => ((frame.model.solver.FrameLoad)a, true))
            .toArray();
        // empty is true only if some entry carries a false hasLoad flag.
        var empty = forces.any(a => !a.Item2) || moments.any(a => !a.Item2) || distLoads.any(a => !a.Item2);
        return (forces, moments, distLoads, empty);
    }

    /// <summary>
    /// Keeps the input length. Entry c becomes (c+1) times entry c+1 and the last entry becomes
    /// zero, which gives derivative coefficients when a holds polynomial coefficients in ascending
    /// powers. For example, [1, 2, 3] gives [2, 6, 0], and an empty vector gives an empty array.
    /// </summary>
    private static NumericValue[] d(NumericVector a)
    {
        var b = new NumericValue[a.Length];
        for (var c = 0; c < a.Length; c++)
        {
            if (c == a.Length - 1)
            {
                b[c] = NumericsExtensions.pure(0);
            }
            else
            {
                b[c] = (c + 1) * a.values[c + 1];
            }
        }

        return b;
    }
}
