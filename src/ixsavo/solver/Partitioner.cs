/*
 * Splits a fully specified beam into the sub-problems the matrix method solves and gives each its
 * own loads. Constraints are sorted by location. Those with a constraintId get consecutive
 * subProblemIndex values, and a hinge at either beam end becomes a pin. Each gap between
 * consecutive distinct constraint locations becomes one sub_problem_input carrying the next E, I,
 * A entry. Point loads then go to the sub-problem containing them, and distributed loads are cut
 * at sub-problem boundaries with their end values interpolated. createSolutionSetup needs the list
 * to already start at 0 and end at the beam length, which prependAndAppendFloatingConstraints
 * provides.
 */
using ixtaro.numerics;
using ixsavo.model.matrix;
using ixsavo.model.solver;
using jalrofen.util.collections;
using System.Collections.Generic;
using System.Linq;

using static jalrofen.system.Conditions;

namespace ixsavo.solver
{
    /// <summary>
    /// Orchestrates the partitioning of a beam problem into sub-problems
    /// and assigns raw loads to them.
    /// </summary>
    internal static class Partitioner
    {
        private const double BeamLeft = 0.0;
        private const double Zero = 0.0;

        public static sub_problem_input[] createSolutionSetup(matrix_method_input input)
        {
            // Sorting must come first, because labelling counts in list order and the special
            // cases read the first and last elements.
            List<ConstraintPrimitive> constraints = sortConstraints(input.rawConstraints);
            labelConstraintIndices(constraints);
            handleSpecialCases(constraints, input.beamLength);

            List<sub_problem_input> subProblems = createSubProblems(constraints, input.EIA, input.beamLength);
            return assignReactionsToSubProblems(subProblems.toArray(), input.rawLoads);
        }

        /// <summary>
        /// Indices count only constraints that have a constraintId, in sorted order. Example: of
        /// four constraints, if only the second and fourth have ids, they get 0 and 1. The others
        /// keep their existing subProblemIndex.
        /// </summary>
        private static void labelConstraintIndices(IEnumerable<ConstraintPrimitive> constraints)
        {
            constraints
                .filter(a => a.constraintId != null)
                .map((c, index) => (constraint: c, index))
                .forEach(a => a.constraint.subProblemIndex = a.index);
        }

        /// <summary>
        /// Expects a sorted list. A "floating" constraint is inserted at 0 when the first
        /// constraint is elsewhere, and one is appended at beamLength when the last is elsewhere.
        /// An empty list gets both. Locations are compared exactly as doubles.
        /// </summary>
        public static void prependAndAppendFloatingConstraints(List<ConstraintPrimitive> constraints, double beamLength)
        {
            bool needsStart = false;
            bool needsEnd = false;

            if (constraints.Count > 0)
            {
                if (constraints[0].Location != BeamLeft)
                {
                    needsStart = true;
                }
                if (constraints[constraints.Count - 1].Location != beamLength)
                {
                    needsEnd = true;
                }
            }
            else
            {
                needsStart = true;
                needsEnd = true;
            }

            if (needsStart)
            {
                constraints.Insert(0, new ConstraintPrimitive
                {
                    Location = BeamLeft,
                    ConstraintType = "floating",
                });
            }
            if (needsEnd)
            {
                constraints.Add(new ConstraintPrimitive
                {
                    Location = beamLength,
                    ConstraintType = "floating",
                });
            }
        }

        /// <summary>
        /// Only constraints exactly at 0 or exactly at beamLength with type "hinge" are changed.
        /// </summary>
        private static void handleSpecialCases(List<ConstraintPrimitive> constraints, double beamLength)
        {
            if (constraints.Count > 0)
            {
                ConstraintPrimitive first = constraints[0];
                ConstraintPrimitive last = constraints[constraints.Count - 1];

                if (first.Location == BeamLeft && first.ConstraintType == "hinge")
                {
                    first.ConstraintType = "pin";
                }
                if (last.Location == beamLength && last.ConstraintType == "hinge")
                {
                    last.ConstraintType = "pin";
                }
            }
        }

        public static List<ConstraintPrimitive> sortConstraints(IEnumerable<ConstraintPrimitive> constraints)
        {
            return new List<ConstraintPrimitive>(constraints.OrderBy(c => c.Location));
        }

        /// <summary>
        /// Each neighbouring pair of constraints at different locations becomes one sub-problem,
        /// and each one takes the next EIA entry. Example: constraints at 0, 2, 2 and 5 give [0,2]
        /// with EIA[0] and [2,5] with EIA[1]. The left constraint of [2,5] is the first constraint
        /// at 2.
        /// </summary>
        internal static List<sub_problem_input> createSubProblems(List<ConstraintPrimitive> constraints,
            (double E, double I, double A)[] EIA, double beamLength)
        {
            List<sub_problem_input> res = new List<sub_problem_input>();

            assert.isTrue(constraints.Count >= 2, "Expected at least 2 constraints", 0, "pps-csp-1");
            // The count check uses all constraints, duplicates included, so duplicate locations
            // leave trailing EIA entries unused.
            assert.equals(constraints.Count - 1, EIA.Length, "Invalid number of EI values", 0, "pps-csp-2");

            double left = BeamLeft;
            ConstraintPrimitive leftConstraint = null;

            bool isFirst = true;
            int iEI = 0;
            foreach (ConstraintPrimitive right in constraints)
            {
                assert.isTrue(right.Location >= BeamLeft, "Constraint position is less than 0.", 0, "pps-csp-3");
                assert.isTrue(right.Location <= beamLength, "Constraint position is greater than beam length.", 0, "pps-csp-4");

                if (isFirst)
                {
                    assert.equals(BeamLeft, right.Location, "First constraint must begin at 0.", 0, "pps-csp-5");
                }
                else
                {
                    // A repeated location is skipped before leftConstraint is updated, so the
                    // earlier constraint at that spot stays the left side.
                    if (right.Location == left)
                    {
                        continue;
                    }

                    res.Add(new sub_problem_input
                    {
                        leftConstraint = leftConstraint,
                        rightConstraint = right,
                        left = left,
                        right = right.Location,
                        E = EIA[iEI].E,
                        I = EIA[iEI].I,
                        A = EIA[iEI].A,
                    });
                    iEI++;
                }

                leftConstraint = right;
                left = right.Location;
                isFirst = false;
            }

            if (res.Count > 0)
            {
                assert.equals(beamLength, res[res.Count - 1].right, "Last constraint must end at beam length.", 0, "pps-csp-6");
            }

            // Marks the final sub-problem. The element is read, changed and stored back, which
            // stays correct whether the list returns a copy or a reference.
            if (res.Count > 0)
            {
                sub_problem_input last = res[res.Count - 1];
                last.isLast = true;
                res[res.Count - 1] = last;
            }

            return res;
        }

        private static bool isHingeType(string type)
        {
            return type == "hinge" || type == "gerber";
        }

        private static sub_problem_input[] assignReactionsToSubProblems(sub_problem_input[] subProblems, LoadPrimitive[] reactions)
        {
            if (subProblems.Length == 0)
            {
                return subProblems;
            }

            Dictionary<sub_problem_input, List<LoadPrimitive>> tmp = new Dictionary<sub_problem_input, List<LoadPrimitive>>();

            foreach (var sp in subProblems)
            {
                tmp[sp] = new List<LoadPrimitive>();
            }

            foreach (LoadPrimitive load in reactions)
            {
                // A point force or moment goes to the sub-problem containing its position. A
                // moment placed exactly at the left end of a sub-problem whose left constraint is
                // "hinge" or "gerber" moves to the preceding sub-problem instead. Example: with a
                // hinge at 3, a moment at 3 lands in the sub-problem ending at 3.
                if (load.loadType == "force" || load.loadType == "moment")
                {
                    int iRange = getRangeForPosition(subProblems, load.Position);
                    var subProb = subProblems[iRange];
                    if (load.loadType == "moment" && load.Position == subProb.left && subProb.leftConstraint != null && isHingeType(subProb.leftConstraint.ConstraintType))
                    {
                        if (iRange > 0)
                        {
                            iRange--;
                        }
                        else
                        {
                            assert.thisNeverHappens();
                        }
                    }
                    tmp[subProblems[iRange]].Add(load);
                }
                else if (load.loadType == "distributed")
                {
                    LoadPrimitive load1 = load;
                    NumericValue beamL = load1.Position.approx();
                    NumericValue beamR = load1.PositionB.approx();

                    // Every sub-problem from the one containing the load's start to the one
                    // containing its end gets a piece clipped to its own bounds. Example: a load
                    // from 1 to 5 with Value going 0 to 8, cut at 3, yields pieces valued 0 to 4
                    // and 4 to 8.
                    int rangeMin = getRangeForPosition(subProblems, beamL.value);
                    int rangeMax = getRangeForPosition(subProblems, beamR.value);

                    for (int iSP = rangeMin; iSP <= rangeMax; iSP++)
                    {
                        var sp = subProblems[iSP];

                        (NumericValue left, NumericValue right) limits =
                            (NumericValue.max(sp.left.approx(), beamL), NumericValue.min(sp.right.approx(), beamR));

                        var denominator = beamR - beamL;

                        NumericValue getPointOnLine(NumericValue y1, NumericValue y2, NumericValue x)
                            => (x - beamL) * (y2 - y1) / denominator + y1;

                        // For a zero-length load the original end values are copied unchanged
                        // rather than interpolated, which avoids dividing by zero.
                        bool denominatorIsZero = denominator.isZero();

                        LoadPrimitive newLoad = new LoadPrimitive
                        {
                            loadType = "distributed",

                            Position = limits.left.value,
                            PositionB = limits.right.value,
                            Value = denominatorIsZero ? load1.Value : getPointOnLine(load1.Value, load1.ValueB, limits.left),
                            ValueX = denominatorIsZero ? load1.ValueX : getPointOnLine(load1.ValueX, load1.ValueBX, limits.left),
                            _magnitude = denominatorIsZero ? load1._magnitude : getPointOnLine(load1._magnitude, load1._magnitude2, limits.left),
                            ValueB = denominatorIsZero ? load1.ValueB : getPointOnLine(load1.Value, load1.ValueB, limits.right),
                            ValueBX = denominatorIsZero ? load1.ValueBX : getPointOnLine(load1.ValueX, load1.ValueBX, limits.right),
                            _magnitude2 = denominatorIsZero ? load1._magnitude2 : getPointOnLine(load1._magnitude, load1._magnitude2, limits.right),
                            _angle = load1._angle,
                        };

                        tmp[subProblems[iSP]].Add(newLoad);
                    }
                }
                else
                {
                    assert.thisNeverHappens();
                }
            }

            // Every sub-problem gets an array, and one with no loads gets an empty array.
            return subProblems.map(a => { a.loads = tmp[a].ToArray(); return a; }).toArray();
        }

        /// <summary>
        /// Returns the first range in order that inRange accepts, telling it whether the range is
        /// the final one. A position matched by no range ends in the assertion.
        /// </summary>
        private static int getRangeForPosition(sub_problem_input[] subProblems, double x)
        {
            int i = 0;
            int last = subProblems.Length - 1;
            foreach (var range in subProblems)
            {
                bool isLast = i == last;
                if (range.inRange(x, isLast))
                {
                    return i;
                }
                i++;
            }
            return assert.thisNeverReturns<int>();
        }
    }
}
