using ixtaro.numerics;

namespace ixsavo.model.design;

/// <summary>
/// The design limits a user sets: the deflection limit (span over this denominator), the safety
/// factors and effective length factors of the checks, the unbraced length and stiffener spacing.
/// Unset values take the checks' defaults.
/// </summary>
internal record limits_model {
    /// <summary>
    /// Null skips the deflection limit plot. For example, 360 on a 6 m span allows 6000 / 360 ≈
    /// 16.7 mm.
    /// </summary>
    public decimal? deflectionLimitDenominator { get; set; }

    /// <summary>
    /// The factors are kept as decimal here and converted to double by the checks; flexure defaults
    /// to 1.67.
    /// </summary>
    public decimal? flexureSafetyFactor { get; set; }
    public decimal? shearSafetyFactor { get; set; }
    public decimal? tensionYieldingSafetyFactor { get; set; }
    public decimal? tensionRuptureSafetyFactor { get; set; }
    public decimal? compressionSafetyFactor { get; set; }
    public decimal? effectiveNetAreaFactor { get; set; }

    public decimal? kx { get; set; }
    public decimal? ky { get; set; }
    public decimal? kz { get; set; }

    public value_with_units? unbracedLength { get; set; }
    public value_with_units? transverseStiffenerSpacing { get; set; }
}
