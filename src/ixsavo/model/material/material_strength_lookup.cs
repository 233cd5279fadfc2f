namespace ixsavo.model.material
{
  using ixtaro.numerics;

  /// <summary>
  /// The strengths of a material for a given section. The flag of a (value, bool) pair tells whether the
  /// value was found exactly in the material data (true) or taken from the nearest row (false).
  /// </summary>
  internal struct material_strength_lookup
  {
    public (value_with_units resultingValue, bool isExact)? yieldStrength;
    /// <summary>
    /// Plain values with no exactness flag, unlike yieldStrength and ultimateStrengthTension.
    /// </summary>
    public value_with_units? yieldStrengthShear;
    public (value_with_units resultingValue, bool isExact)? ultimateStrengthTension;
    public value_with_units? ultimateStrengthCompression;
    public value_with_units? ultimateStrengthShear;
    /// <summary>
    /// Null when no bending strengths were looked up.
    /// </summary>
    public fiber_stress_lookup? fiberStrength;
  }
}
