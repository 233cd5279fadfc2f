/*
 * Holds a largest absolute value with an optional limit and ratio.
 */
using ixtaro.numerics;
using ixsavo.view.min.diagrams.model;

namespace ixsavo.view.min.diagrams.model;

struct limiting_ratio {
    public NumericValue maxAbsolute { get; set; }
    public NumericValue? limit { get; set; }
    public NumericValue? ratio { get; set; }
}
