/*
 * Builds the x sample points and per-range slices used for shear, moment and deflection diagrams,
 * and joins finished segments into one plot. generateXVectorForDiagrams lays a grid from the first
 * range's left end to the last range's right end. It then snaps a grid point onto each range start
 * through tweakToMatchValue, which moves a point only if the vector stays non-decreasing.
 * createSubProblemPlotSegments cuts an x vector at the range boundaries.
 */
using System;
using System.Linq;
using jalrofen.util.collections;
using jalrofen.vectors;
using ixtaro.numerics;
using ixsavo.model.plots;
using ixsavo.model.solver;
using static jalrofen.system.Conditions;
using Math = System.Math;
using Range = ixsavo.model.solver.Range;

namespace ixsavo.plots {
    static class PlotSegments {
        /// <summary>
        /// Each output series joins the matching series from every segment in array order, so the x
        /// order follows the order of the segments.
        /// </summary>
        public static shear_moment_deflection_plots concatenatePlotSegments(
            plot_segment[] segments
        ) =>
            new() {
                X = NumericVector.Join(segments.map(a => a.x)),
                Forces = NumericVector.Join(segments.map(a => a.forces)),
                ForcesX = NumericVector.Join(segments.map(a => a.forcesX)),
                Moments = NumericVector.Join(segments.map(a => a.moments)),
                Thetas = NumericVector.Join(segments.map(a => a.thetas)),
                Deltas = NumericVector.Join(segments.map(a => a.deltas)),
                DeltasX = NumericVector.Join(segments.map(a => a.deltasX))
            };

        public static NumericVector[]
            createSubProblemPlotSegments(
                Range[] ranges,
                NumericVector x
            ) {
            // The boundaries are every range's left end plus the last range's right end; for
            // ranges [0,5] and [5,10] they are 0, 5 and 10.
            var xAsNumerics = ranges
                              .Select(s => s.left.pure())
                              .ToList();
            if (ranges.Length > 0
                ) {
                xAsNumerics.Add(ranges[^1].right.pure());
            }
            var subProblems = new NumericVector[ranges.Length];
            var maybeSubProblems = x.split(xAsNumerics.ToArray());
            // If the split yields an empty first piece, pieces are read from index 1 so that piece
            // i lines up with range i.
            var splittingWontGiveEmpty =
                maybeSubProblems.Length == 0 ||
                maybeSubProblems[0].Length != 0;
            var start = splittingWontGiveEmpty ? 0 : 1;
            for (var i = 0; i < subProblems.Length; i++
            ) {
                // Slots with no matching piece stay null.
                if (i < maybeSubProblems.Length) {
                    subProblems[i] = maybeSubProblems[i + start];
                }
            }
            return subProblems;
        }

        public static Vector
            generateXVectorForDiagrams(
                equation_source[] subProblems,
                int pointCount
            ) {
            // An empty subProblems array makes First throw InvalidOperationException.
            var starts = subProblems.First().left;
            var bestxs = subProblems.Last().right;
            var xy = Vector.Linear(
                starts,
                bestxs,
                pointCount
            );
            // Every distinct range start is snapped onto the grid so that each boundary appears
            // exactly as a sample point.
            foreach (var x in subProblems.map(a => a.left)
                                         .distinct()
                                         .sort(true)
                                         .toArray()
            ) {
                tweakToMatchValue(xy, x);
            }
            return xy;
        }

        /// <summary>
        /// Moves the grid point that brackets x onto x and returns whether a point was changed.
        /// </summary>
        internal static bool
            tweakToMatchValue(Vector self, double x) {
            var minv = self.First;
            var maxv = self.Last;
            // The first guess assumes even spacing. With 0..10 in 11 points and x = 3.4 it gives
            // index 3, and the two loops then walk until self[i] ≤ x ≤ self[i+1].
            var i = (int) Math.Floor(
                (x - minv) / (maxv - minv) * (self.Length - 1)
            );

            while (i > 0 && self[i] > x
            ) {
                i--; // x too small: tweak leftwards
            }

            while (i + 1 < self.Length && x > self[i + 1]
            ) {
                i++; // x too big: tweak rightwards
            }

            // j can fall one past the end when x sits at or beyond the last point; in that case
            // only i is tried.
            var j = i + 1;
            var itmatches = i >= 0 && i < self.Length;
            var jtmatches = j >= 0 && j < self.Length;

            assert.isTrue(
                !itmatches || self[i] <= x,
                "Expected true",
                0,
                "vec-ttmv-1"
            );
            assert.isTrue(
                !jtmatches || self[j] >= x,
                $"length: {self.Length}, j: {j}, x: {x}, a: {minv}, b: {maxv}",
                0,
                "vec-ttmv-2"
            );

            // The choice depends on how far x is from the vector's first and last values, not from
            // its neighbours. In the example, 3.4 is nearer 0 than 10, so self[3] becomes 3.4.
            if (itmatches && jtmatches) {
                return Math.Abs(x - minv) < Math.Abs(x - maxv)
                           ? setValueAndAssertMonotonicallyIncreasing(
                               self,
                               i,
                               x
                           )
                           : setValueAndAssertMonotonicallyIncreasing(
                               self,
                               j,
                               x
                           );
            } else if (itmatches) {
                return setValueAndAssertMonotonicallyIncreasing(self, i, x);
            } else {
                return jtmatches &&
                       setValueAndAssertMonotonicallyIncreasing(self, j, x);
            }
        }

        /// <summary>
        /// Writes x at index i only if it stays between its neighbours; otherwise the vector is
        /// left unchanged and false is returned.
        /// </summary>
        static bool
            setValueAndAssertMonotonicallyIncreasing(
                Vector self,
                int i,
                double x
            ) {
            var monotoneLeft = i == 0 || x >= self[i - 1];
            var monotoneRight = i == self.Length - 1 || x <= self[i + 1];
            if (!monotoneLeft || !monotoneRight) {
                return false;
            }
            self[i] = x;
            return true;
        }
    }
}
