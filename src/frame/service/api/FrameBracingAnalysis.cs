/*
 * Estimates in-plane and out-of-plane effective length factors for one beam of a frame. End
 * conditions are first derived from node restraints and hinges alone. If that in-plane factor
 * exceeds 1 or is null, the whole frame is solved under one unit test load on the beam, and each
 * nonzero end reaction counts as a fixed translation or rotation. EffectiveLengthFactor.K is
 * applied again to these conditions and both factors are raised to at least 1. A failed solve or a
 * null in-plane factor gives (null, null).
 */
using System;
using System.Linq;
using frame.model.solver;
using jalrofen.util.collections;
using ixtaro.frame.model;
using ixtaro.numerics;
using ixsavo.steelaisc.compression;

namespace frame.service.api;

/// <summary>
/// End fixity flags inferred from test-solve reactions at ends A and B; both planes share the
/// rotation flags.
/// </summary>
public struct bracing_analysis
{
    public bool rotationFixedA { get; set; }
    public bool translationFixedA { get; set; }
    public bool translationFixedOutOfPlaneA { get; set; }
    public bool rotationFixedB { get; set; }
    public bool translationFixedB { get; set; }
    public bool translationFixedOutOfPlaneB { get; set; }
}

internal static class FrameBracingAnalysis
{
    public static (double? inPlane, double? outOfPlane) analyze(frame_input input, int index)
    {
        var directConstraints = FrameBracingConstraintAnalysis.directBracing(input, index);
        var directContribution = EffectiveLengthFactor.K(directConstraints.inPlane);
        var directOutOfPlane = EffectiveLengthFactor.K(directConstraints.outOfPlane);

        // A null in-plane factor compares false here, so it also goes to the test solve; a factor
        // such as 0.7 returns at once, with its out-of-plane factor unclamped.
        if (directContribution <= 1)
        {
            return (directContribution, directOutOfPlane);
        }

        // otherwise the end of the beam is not 'free'
        // we need to start analysis again
        var nodes = input.nodes;
        var beams = input.beams;
        var bracing = FrameBracingMatrixAnalysis.test(in nodes, in beams, index);
        if (bracing == null)
        {
            return (null, null);
        }

        // bracing is non-null here; the out-of-plane conditions swap in the out-of-plane
        // translation flags.
        var (inPlaneEndConditions, outOfPlaneEndConditions) = bracing
            .map(a => (new end_conditions
                {
                    a = (a.translationFixedA, a.rotationFixedA),
                    b = (a.translationFixedB, a.rotationFixedB),
                },
                new end_conditions
                {
                    a = (a.translationFixedOutOfPlaneA, a.rotationFixedA),
                    b = (a.translationFixedOutOfPlaneB, a.rotationFixedB),
                }))
            .Value;

        var inPlane = EffectiveLengthFactor.K(inPlaneEndConditions);
        var outOfPlane = EffectiveLengthFactor.K(outOfPlaneEndConditions);

        if (inPlane == null)
        {
            return (null, null);
        }

        // Each factor is raised to at least 1, e.g. 0.7 becomes 1.0.
        return (System.Math.Max(inPlane.Value, 1d), System.Math.Max(outOfPlane.Value, 1d));
    }
}

internal static class FrameBracingConstraintAnalysis
{
    /// <summary>
    /// In-plane translation is fixed when a node restrains both X and Y. Otherwise the beam angle
    /// decides: at 0 or π the node's Y restraint counts, at π/2 or 1.5π its X restraint counts, and
    /// at any other angle the end stays free. Out-of-plane translation needs only X or Y. Rotation
    /// is fixed only when the beam end has no hinge and the node restrains Z rotation.
    /// </summary>
    public static (end_conditions inPlane, end_conditions outOfPlane) directBracing(frame_input input, int beamIndex)
    {
        var beam = input.beams[beamIndex];
        var (node0, node1) = (input.nodes[beam.node0], input.nodes[beam.node1]);
        var (dx, dy) = direction(input, beam);
        var angle = NumericValue.atan2(dx, dy);

        var node0Y = false;
        if (node0.restraintX && node0.restraintY)
        {
            node0Y = true;
        }
        else if (angle.Equals(0d.approx()) || angle.Equals(Math.PI.approx()))
        {
            if (node0.restraintY)
            {
                node0Y = true;
            }
        }
        else if (angle.Equals((Math.PI / 2).approx()) || angle.Equals((1.5 * Math.PI).approx()))
        {
            node0Y = node0.restraintX;
        }

        var node1Y = false;
        if (node1.restraintX && node1.restraintY)
        {
            node1Y = true;
        }
        else if (angle.Equals(0d.approx()) || angle.Equals(Math.PI.approx()))
        {
            if (node1.restraintY)
            {
                node1Y = true;
            }
        }
        else if (angle.Equals((Math.PI / 2).approx()) || angle.Equals((1.5 * Math.PI).approx()))
        {
            node1Y = node1.restraintX;
        }

        var inPlane1 = new end_conditions
        {
            a = (node0Y, !beam.hinge0 && node0.restraintZRotation),
            b = (node1Y, !beam.hinge1 && node1.restraintZRotation),
        };

        var outOfPlane1 = new end_conditions
        {
            a = (node0.restraintX || node0.restraintY, inPlane1.a.Item2),
            b = (node1.restraintX || node1.restraintY, inPlane1.b.Item2),
        };

        return (inPlane1, outOfPlane1);
    }

    /// <summary>
    /// Coordinate differences node0 minus node1, as approximate numeric values.
    /// </summary>
    private static (NumericValue dx, NumericValue dy) direction(frame_input input, beam_input beam)
    {
        var n0 = input.nodes[beam.node0];
        var n1 = input.nodes[beam.node1];

        NumericValue dx = n0.x.approx() - n1.x.approx();
        NumericValue dy = n0.y.approx() - n1.y.approx();

        return (dx, dy);
    }
}

internal static class FrameBracingMatrixAnalysis
{
    /// <summary>
    /// Returns null when the test solve gives no result. Out-of-plane translation also counts a
    /// nonzero fx.
    /// </summary>
    public static bracing_analysis? test(in node[] nodes, in beam_input[] beams, int beamIndex)
    {
        var state0 = beams[beamIndex];
        var beamResult = testReactions(nodes, beams, beamIndex, state0);
        if (beamResult == null)
        {
            return null;
        }

        return new bracing_analysis
        {
            translationFixedA = beamResult.a.fy.isNotZero(),
            rotationFixedA = beamResult.a.mz.isNotZero(),
            translationFixedOutOfPlaneA = beamResult.a.fy.isNotZero() || beamResult.a.fx.isNotZero(),
            translationFixedB = beamResult.b.fy.isNotZero(),
            rotationFixedB = beamResult.b.mz.isNotZero(),
            translationFixedOutOfPlaneB = beamResult.b.fy.isNotZero() || beamResult.b.fx.isNotZero(),
        };
    }

    /// <summary>
    /// Only the tested beam gets a load; all other slots of bracingTestLoads stay null. The load
    /// has magnitude 1 at angle π/4 at midspan, e.g. nodes (0,0) and (3,4) give length 5 and
    /// position 2.5.
    /// </summary>
    private static frame.model.solver.beam_solution testReactions(node[] nodes, beam_input[] beams,
        int index, beam_input originalBeamState)
    {
        var dx = nodes[originalBeamState.node0].x - nodes[originalBeamState.node1].x;
        var dy = nodes[originalBeamState.node0].y - nodes[originalBeamState.node1].y;
        var length = jalrofen.vectors.Vector.ofValues(dx, dy).Magnitude;

        var bracingTestLoads = new FrameLoad[beams.Length][];
        bracingTestLoads[index] = new FrameLoad[]
        {
            new beam_force_load
            {
                angle = Math.PI / 4,
                magnitude = 1,
                position = length / 2,
            },
        };

        // A null solver result passes through as null; otherwise the solution at the tested beam's
        // index is returned.
        return ixtaro.frame.solver.solver.solve(new frame_input
        {
            nodes = nodes,
            beams = beams,
            loads = bracingTestLoads,
        }) is { } retval ? retval.beams[index] : null;
    }
}
