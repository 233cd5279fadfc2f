/*
 * Holds per-span data read by the limit-plot builders, including the span length, a cantilever
 * flag and how many plot points the span contributes.
 */
#nullable enable

using ixtaro.numerics;
using jalrofen.util.collections;
using ixsavo.model.plots;

namespace ixsavo.model.calculation;

internal struct span_description
{
    public int dataPointCount { get; set; }
    public NumericValue left { get; set; }
    public NumericValue right { get; set; }
    public NumericValue spanLength { get; set; }
    public bool isCantilever { get; set; }
    public plot_segment? plots { get; set; }
}
