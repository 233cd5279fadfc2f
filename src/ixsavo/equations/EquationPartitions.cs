/*
 * Splits each sub-problem's range at every distinct equation endpoint and assigns every equation
 * to the sub-ranges it covers. Each sub-range then gets an aggregate that sums its equations. For
 * the last sub-problem a zero-width partition at the right end is added, and its equations are
 * collapsed to constants evaluated at that point. Boundaries are matched by Equals throughout, so
 * equal endpoints are shared and compared exactly.
 */
using System.Collections.Generic;
using System.Linq;
using ixsavo.model.equations;
using shafter.utils;
using jalrofen.system;
using ixsavo.model.solver;
using jalrofen.util.collections;
using ixtaro.numerics;

namespace ixsavo.equations
{
    static class EquationPartitions
    {
        public static (equation_source, EquationPartition[])[] partitionAndCombineEquations(equation_source[] subProblems)
        {
            return subProblems.map((src) =>
			{
                // A sub-problem without equations gets one empty equation over its own range, so
                // it still yields at least one partition.
                var equations = src.eqs.Length == 0 ? new coefficient_equations[] {new()
                {
                    left = src.left,
                    right = src.right
                }} : src.eqs;
                var includeRightBoundaryRange = src.isLast;
                var result = partitionAndCombineEquations(equations, includeRightBoundaryRange);

				return (src, result);
            }).toArray();
        }

        internal static EquationPartition[] partitionAndCombineEquations(coefficient_equations[] sourceEquations, bool includeRightBoundaryRange)
        {
            List<NumericValue> partitionValues = new();
            // findOrAdd collects each distinct endpoint once. It returns null for a newly added
            // value, and the ?? then keeps the equation's own value.
            sourceEquations = sourceEquations.map((eq) =>
            {
                eq.left = findOrAdd(partitionValues, eq.left) ?? eq.left;
                eq.right = findOrAdd(partitionValues, eq.right) ?? eq.right;
                return eq;
            }).toArray();

            var rightMost = sourceEquations.Select((a) => a.right.value).Max();
            if (partitionValues.Select((a) => a.value).Max() < rightMost)
            {
                partitionValues.Add(NumericValue.pure(rightMost));
            }

            var copied = partitionValues.OrderBy((v) => v.value).ToArray();

            var partitions = new List<EquationPartition>();
            // Consecutive sorted endpoints form the spans: endpoints 0, 2, 5 give [0,2] and [2,5].
            // A single distinct endpoint gives no span.
            for (int i = 0; i < copied.Length - 1; i++)
            {
                partitions.Add(new()
                {
                    left = copied[i],
                    right = copied[i + 1]
                });
            }
			var rightBoundary = copied[^1];

			EquationPartition? rightBoundaryPartition = null;
			if (includeRightBoundaryRange) {
                rightBoundaryPartition = new()
                {
                    left = rightBoundary,
                    right = rightBoundary
                };
                partitions.Add(rightBoundaryPartition);
            }

            // Each equation joins the partition starting at its left end and every later partition
            // whose right end does not pass its own. With partitions [0,2], [2,5], [5,5], equation
            // [2,5] joins the last two, while [0,2] joins only the first. Because the boundary
            // partition's right end is the last endpoint, it receives every equation reaching that
            // end.
            foreach (var eq in sourceEquations)
            {
                var isEmptySpan = eq.left.Equals(eq.right);
                var isRightBoundary = eq.left.Equals(rightBoundary);

                // Don't add zero width partitions except on the last boundary.
                if (isEmptySpan && !isRightBoundary) continue;
                // Don't add zero width equations which are at the END of an interval
                if (isEmptySpan && !includeRightBoundaryRange) continue;

                // An equation whose left end starts no partition is skipped after the sanity
                // check.
                var partitionIndex = getPartitionIndex(partitions, eq);
                Conditions.sanity.notEquals(-1, partitionIndex, "Expected {0} and {1} to be different.", "eg-pace-69");
                if (partitionIndex == -1) continue;

                var max = partitions.Count;
                for (int i = partitionIndex; i < max; i++)
                {
                    if (partitions[i].right <= eq.right)
                    {
                        partitions[i].equations.Add(eq);
                    }
                }
            }

            // At the right boundary each polynomial is replaced by its value there as a constant
            // term. Null vectors become explicit zero constants, so the aggregate gives point
            // values.
            if (rightBoundaryPartition != null)
            {
                var val = rightBoundaryPartition.left;
                for (int i = 0; i < rightBoundaryPartition.equations.Count; i++)
                {
                    var eq = rightBoundaryPartition.equations[i];
                    eq.forceCoefficients = evaluateConstValueAtBoundary(eq.forceCoefficients, val);
                    eq.forceXCoefficients = evaluateConstValueAtBoundary(eq.forceXCoefficients, val);
                    eq.momentCoefficients = evaluateConstValueAtBoundary(eq.momentCoefficients, val);
                    eq.thetaCoefficients = evaluateConstValueAtBoundary(eq.thetaCoefficients, val);
                    eq.deltaCoefficients = evaluateConstValueAtBoundary(eq.deltaCoefficients, val);
                    eq.deltaXCoefficients = evaluateConstValueAtBoundary(eq.deltaXCoefficients, val);

                    rightBoundaryPartition.equations[i] = eq;
                }
            }

            foreach (var p in partitions)
            {
                // Summing with the partition's own range keeps each aggregate's range equal to the
                // partition, since every member equation covers it.
                p.aggregate = CoefficientEquationsUtils.add(p.left, p.right, p.equations);
            }

			return [.. partitions];
        }

        static NumericVector evaluateConstValueAtBoundary(NumericVector? coefficients, NumericValue val)
        {
            var zero = NumericsExtensions.pure(0);
            return CoefficientEquationsUtils.fromCoefficients(CoefficientEquationsUtils.evaluateAt(coefficients, val), zero, zero, zero, zero, zero);
        }

        static NumericValue? findOrAdd(List<NumericValue> list, NumericValue x)
        {
            foreach (var v in list)
            {
                if (v.Equals(x)) return v;
            }

            list.Add(x);

            return null;
        }

        static int getPartitionIndex(List<EquationPartition> partitions, coefficient_equations eq)
        {
            var i = 0;
            foreach (var p in partitions)
            {
                if (p.left.Equals(eq.left)) return i;
                i++;
            }
            return -1;
        }
    }
}
