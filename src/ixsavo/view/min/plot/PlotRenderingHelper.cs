using System;
using System.Collections.Generic;
using jalrofen.vectors;
using ixtaro.numerics;
using ixsavo.model.plots;

namespace ixsavo.view.min.plot
{
    /// <summary>
    /// Turns a plot into what its view draws: the path and axis normalized to a unit box (x from 0 to 1, y from
    /// 0 at the bottom to -1 at the top, so that a view scales them by its size and adds its bottom left), the
    /// grid of the arrow texture and the points worth a label (extremes and zero crossings).
    /// </summary>
    static class PlotRenderingHelper
    {
        /// <summary>
        /// Number of evenly spaced samples of the arrow texture across the x range.
        /// </summary>
        const int arrowGridSize = 48;

        /// <param name="rangeY">the range of y to fit, in the plot's values (not inverted); else the plot's own with 0</param>
        /// <param name="inverted">y drawn upside down</param>
        /// <param name="absArrow">the arrows of the texture drawn to |y| times this, all on one side</param>
        /// <param name="abs">the line drawn at |y| times this</param>
        public static plot_view_model generatePathsAndCriticalPoints(plot_model model, (double ymin, double ymax)? rangeY, bool inverted, double? absArrow, double? abs)
        {
            // The sign is applied before anything else, so the fit, the path and the labels all
            // see the flipped values.
            var sign = inverted ? -1 : 1;
            var n = model.x.Length;
            var xs = model.x.toRawVector().values;
            var ys = new double[n];
            for (int i = 0; i < n; i++)
            {
                var y = sign * model.y[i].value;
                // With abs the line is |y| * abs: for abs 2, a y of -3 becomes 6.
                ys[i] = abs.HasValue ? Math.Abs(y) * abs.Value : y;
            }

            // Only the first and last x are read, so x must be sorted (either way). With no points
            // the range is 0 to 1.
            var xMin = n > 0 ? Math.Min(xs[0], xs[n - 1]) : 0;
            var xMax = n > 0 ? Math.Max(xs[0], xs[n - 1]) : 1;
            // A single point, or equal ends, gives a span of 1 and avoids a division by zero.
            var xSpan = xMax > xMin ? xMax - xMin : 1;

            // Starting at 0 keeps the axis inside the fitted range: y from 2 to 5 gives ymin 0 and
            // ymax 5.
            double ymin = 0, ymax = 0;
            // A given range is in the plot's values, so inverted negates and swaps its ends: 1..4
            // becomes -4..-1.
            if (rangeY.HasValue)
            {
                (ymin, ymax) = inverted ? (-rangeY.Value.ymax, -rangeY.Value.ymin) : rangeY.Value;
            }
            else
            {
                foreach (var y in ys)
                {
                    if (y < ymin) ymin = y;
                    if (y > ymax) ymax = y;
                }
            }
            var ySpan = ymax > ymin ? ymax - ymin : 1;

            double nx(double x) => (x - xMin) / xSpan;
            // Negated so the top is -1: with ymin 0 and ySpan 5, y 5 maps to -1 and y 0 maps to 0.
            double ny(double y) => -(y - ymin) / ySpan;

            var pathX = new List<double>();
            var pathY = new List<double>();
            // A filled plot closes its path down to the axis at both ends. A path stays open.
            if (!model.isPath && n > 0)
            {
                pathX.Add(nx(xs[0]));
                pathY.Add(ny(0));
            }
            for (int i = 0; i < n; i++)
            {
                pathX.Add(nx(xs[i]));
                pathY.Add(ny(ys[i]));
            }
            if (!model.isPath && n > 0)
            {
                pathX.Add(nx(xs[n - 1]));
                pathY.Add(ny(0));
            }

            var gridX = Vector.ofSize(arrowGridSize);
            var gridY = Vector.ofSize(arrowGridSize);
            var gridSign = Bector.ofSize(arrowGridSize);
            for (int k = 0; k < arrowGridSize; k++)
            {
                // Samples sit at cell centres: with xMin 0 and xSpan 48, the first is at 0.5 and
                // the last at 47.5.
                var x = xMin + (k + 0.5) * xSpan / arrowGridSize;
                var value = interpolate(xs, model.y, x);
                // absArrow wins over abs. The value is sampled from the raw y, so inverted applies
                // only when neither is set.
                var y = absArrow.HasValue ? Math.Abs(value) * absArrow.Value : abs.HasValue ? Math.Abs(value) * abs.Value : sign * value;
                gridX.values[k] = nx(x);
                gridY.values[k] = ny(y);
                // The sign comes from the raw value, so zero counts as not positive and inversion
                // doesn't change it.
                gridSign.values[k] = value > 0;
            }

            return new plot_view_model
            {
                unitSemantic = model.unitSemantic,
                normalizedXPath = Vector.ofValues(pathX.ToArray()),
                normalizedYPath = Vector.ofValues(pathY.ToArray()),
                normalizedAxis = Vector.ofValues(ny(0), ny(0)),
                plotXEndPoints = Vector.ofValues(0, xMax - xMin),
                arrowGridXNormalized = gridX,
                arrowGridYNormalized = gridY,
                arrowGridSign = gridSign,
                _xscale = 1 / xSpan,
                _yscale = -1 / ySpan,
                xMin = xMin,
                xMax = xMax,
                ymin = NumericValue.pure(ymin),
                autoCriticalPoints = model.isPath ? Array.Empty<NumericVector>() : criticalPoints(model, sign),
            };
        }

        /// <summary> y at x, on the line between the points around it. </summary>
        static double interpolate(double[] xs, NumericVector ys, double x)
        {
            // xs must be ascending. Past the last x the last y is returned; with no points, 0.
            for (int i = 1; i < xs.Length; i++)
            {
                if (x <= xs[i])
                {
                    var dx = xs[i] - xs[i - 1];
                    // Equal neighbouring x (a step) takes the later y.
                    var t = dx > 0 ? (x - xs[i - 1]) / dx : 1;
                    return ys[i - 1].value + t * (ys[i].value - ys[i - 1].value);
                }
            }
            return xs.Length > 0 ? ys[xs.Length - 1].value : 0;
        }

        /// <summary>
        /// The extremes of the plot (the middle of a flat run stands for it, the ends count) and the points where it
        /// crosses zero, y times <paramref name="sign"/>.
        /// </summary>
        static NumericVector[] criticalPoints(plot_model model, int sign)
        {
            var n = model.x.Length;
            var points = new List<NumericVector>();
            NumericValue y(int i) => sign * model.y[i];
            int start = 0;
            while (start < n)
            {
                var end = start;
                while (end + 1 < n && NumericValue.areEqual(y(end + 1), y(start))) end++;
                var value = y(start);
                var before = start > 0 ? y(start - 1) : (NumericValue?)null;
                var after = end + 1 < n ? y(end + 1) : (NumericValue?)null;
                // An end point is judged by its single neighbour.
                var isMax = (before == null || value > before.Value) && (after == null || value > after.Value);
                var isMin = (before == null || value < before.Value) && (after == null || value < after.Value);
                // Zero extremes get no label here; zero crossings are added below.
                if (!value.isZero() && (isMax || isMin))
                {
                    // The middle index of the run, the lower of the two for an even run.
                    points.Add((model.x[(start + end) / 2], value));
                }
                // A crossing is found only between two nonzero values of opposite sign. A curve
                // passing through an exact zero point gets none here.
                if (after.HasValue && !value.isZero() && !after.Value.isZero() && (value.value > 0) != (after.Value.value > 0))
                {
                    var x0 = model.x[end];
                    var x1 = model.x[end + 1];
                    // Linear root: values 2 and -6 give t = 2 / 8 = 0.25 of the way from x0 to x1.
                    var t = value.value / (value.value - after.Value.value);
                    points.Add((x0 + NumericValue.approx(t) * (x1 - x0), NumericValue.pure(0)));
                }
                start = end + 1;
            }
            return points.ToArray();
        }
    }
}
