using System;
using System.Linq;
using frame.model.solver;
using ixsavo.equations;
using ixsavo.model.equations;
using ixsavo.model.solver;
using ixsavo.solver;
using ixtaro.frame.model;
using ixtaro.frame.solver;
using ixtaro.numerics;
using limitstate;
using limitstate.eurocode;
using Xunit;

namespace Deflection.Tests;

public class AnalysisTests
{
    const double E = 200e9;      // Pa
    const double I = 8.0e-6;     // m^4
    const double A = 5.0e-3;     // m^2
    const double EI = E * I;

    /// <summary>
    /// A beam through the app's chain: partitions (SolverInputUtils, Partitioner), the frame stiffness solver,
    /// and the span equations (FrameToEquationAdapter, EquationPartitions).
    /// </summary>
    static (frame_input input, frame_solution solution, EquationPartition[] equations) solveBeam(double length, ConstraintPrimitive[] constraints, LoadPrimitive[] loads)
    {
        var solverInput = new solver_input { beamLength = length, E = E, I = I, A = A, constraints = constraints, loads = loads };
        var partitions = Partitioner.createSolutionSetup(SolverInputUtils.generateMatrixMethodInput(solverInput));

        (bool, bool, bool) restraints(string type) => type switch
        {
            "fixed" => (true, true, true),
            "pin" => (true, true, false),
            "horizontal_roller" => (false, true, false),
            _ => (false, false, false)
        };
        var nodeConstraints = partitions.Select(p => p.leftConstraint).Append(partitions[^1].rightConstraint).ToArray();
        var input = new frame_input
        {
            nodes = nodeConstraints.Select(c =>
            {
                var (rx, ry, rz) = restraints(c.ConstraintType);
                return new node { x = c.Location, y = 0, restraintX = rx, restraintY = ry, restraintZRotation = rz };
            }).ToArray(),
            beams = partitions.Select((p, i) => new beam_input { E = p.E, I = p.I, area = p.A, node0 = i, node1 = i + 1 }).ToArray(),
            loads = partitions.Select(p => p.loads.Select(l => l.loadType == "force"
                ? (FrameLoad)new beam_force_load { angle = Math.PI / 2, magnitude = l._magnitude, position = l.Position - p.left }
                : new beam_distributed_load { angle = Math.PI / 2, magnitude = l._magnitude, magnitude2 = l._magnitude2, position = l.Position - p.left, position2 = l.PositionB - p.left }).ToArray()).ToArray()
        };
        var solution = solver.solve(input);
        Assert.NotNull(solution);

        var eqs = FrameToEquationAdapter.getEquations(partitions, solution.Value);
        var sources = partitions.Select((p, i) => new equation_source { left = p.left, right = p.right, E = p.E, I = p.I, L = p.L, isLast = p.isLast, eqs = eqs[i] }).ToArray();
        var equations = EquationPartitions.partitionAndCombineEquations(sources).SelectMany(a => a.Item2).ToArray();
        return (input, solution.Value, equations);
    }

    static NumericValue at(EquationPartition[] equations, double x, Func<coefficient_equations, NumericVector?> pick)
    {
        var partition = equations.First(p => p.left.value <= x && x <= p.right.value);
        return CoefficientEquationsUtils.evaluateAt(pick(partition.aggregate), x.approx());
    }

    static ConstraintPrimitive support(string type, double location) => new ConstraintPrimitive { constraintId = type + location, ConstraintType = type, Location = location };

    static LoadPrimitive force(double position, double value) => new LoadPrimitive { loadId = "P", loadType = "force", Position = position, Value = value.approx(), _magnitude = value.approx() };

    static LoadPrimitive uniform(double a, double b, double w) => new LoadPrimitive { loadId = "w", loadType = "distributed", Position = a, PositionB = b, Value = w.approx(), ValueB = w.approx(), _magnitude = w.approx(), _magnitude2 = w.approx() };

    [Fact]
    public void SimplySupportedBeamWithPointLoadMatchesPL3Over48EI()
    {
        double L = 6, P = 10e3;
        var (input, solution, equations) = solveBeam(L, new[] { support("pin", 0), support("horizontal_roller", L) }, new[] { force(L / 2, P) });

        var delta = at(equations, L / 2, e => e.deltaCoefficients).value;
        var moment = at(equations, L / 2, e => e.momentCoefficients).value;
        Assert.Equal(P * L * L * L / (48 * EI), Math.Abs(delta), 9);
        Assert.Equal(P * L / 4, Math.Abs(moment), 6);

        // the frame's own deflection curve agrees
        var beam = solution.beams[0];
        var (_, dy) = beam_displacement_calculation.calculateDisplacement(input.beams[0], input.loads[0], beam.computed, beam.results, NumericVector.approx(L / 2));
        Assert.Equal(P * L * L * L / (48 * EI), Math.Abs(dy[0].value), 9);
        Assert.Equal(-P / 2, solution.nodes[0].reactions.fy.value, 6);
    }

    [Fact]
    public void CantileverWithDistributedLoadMatchesWL4Over8EI()
    {
        double L = 3, w = 2e3;
        var (input, solution, equations) = solveBeam(L, new[] { support("fixed", 0) }, new[] { uniform(0, L, w) });

        var tip = at(equations, L, e => e.deltaCoefficients).value;
        var rootMoment = at(equations, 0, e => e.momentCoefficients).value;
        Assert.Equal(w * Math.Pow(L, 4) / (8 * EI), Math.Abs(tip), 9);
        Assert.Equal(w * L * L / 2, Math.Abs(rootMoment), 6);
        Assert.Equal(w * L * L / 2, Math.Abs(solution.nodes[0].reactions.mz.value), 6);
        Assert.Equal(w * Math.Pow(L, 4) / (8 * EI), Math.Abs(solution.nodes[1].displacements[1].value), 9);
    }

    [Fact]
    public void ContinuousBeamOverThreeSupportsGivesThreeEighthsTenEighthsThreeEighths()
    {
        double L = 4, w = 5e3;
        var (input, solution, equations) = solveBeam(2 * L, new[] { support("pin", 0), support("horizontal_roller", L), support("horizontal_roller", 2 * L) }, new[] { uniform(0, 2 * L, w) });

        var reactions = solution.nodes.Select(n => -n.reactions.fy.value).ToArray();
        Assert.Equal(3.0 / 8 * w * L, reactions[0], 6);
        Assert.Equal(10.0 / 8 * w * L, reactions[1], 6);
        Assert.Equal(3.0 / 8 * w * L, reactions[2], 6);
        // hogging moment over the middle support: wL²/8
        Assert.Equal(w * L * L / 8, Math.Abs(at(equations, L, e => e.momentCoefficients).value), 6);
    }

    [Fact]
    public void EurocodeFundamentalCombinationOfDeadAndLiveLoad()
    {
        var groups = new[]
        {
            new load_group { loadId = "G", category = ActionCategory.structural_self_weight },
            new load_group { loadId = "Q", category = ActionCategory.category_a }
        };
        var combinations = LoadCombinationsGenerator.generateDesignSituations(groups, new ActionCombinationFactorsTable(), new ActionDesignValuesUlsTable(), new int[0]);

        var uls = combinations.Where(c => c.limitStateType == LimitStateType.uls && c.loadCaseTerms.Length == 2).ToArray();
        Assert.NotEmpty(uls);
        var terms = uls[0].loadCaseTerms.ToDictionary(t => t.loadGroup.loadId, t => t.gamma * t.psi);
        Assert.Equal(1.35, terms["G"], 9);
        Assert.Equal(1.5, terms["Q"], 9);
    }
}
