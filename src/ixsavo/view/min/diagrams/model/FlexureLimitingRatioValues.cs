/*
 * Holds a largest absolute value, an optional allowed value and ratio, and a flexure_strength
 * breakdown.
 */
using ixtaro.numerics;
using ixsavo.model.strength;
using ixsavo.view.min.diagrams.model;

namespace ixsavo.view.min.diagrams.model;

struct flexure_limiting_ratio_values {
    public NumericValue maxAbsolute { get; set; }
    public NumericValue? allowed { get; set; }
    public NumericValue? ratio { get; set; }
    public flexure_strength allowedBreakdown { get; set; }
}
