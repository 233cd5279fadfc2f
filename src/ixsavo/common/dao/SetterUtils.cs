/*
 * Flags values that are zero, negative or NaN in default units. A null value passes both checks
 * and counts as acceptable.
 */
using ixtaro.numerics;
using jalrofen.utils;


namespace ixsavo.common.dao;

internal static class SetterUtils
{
  public static bool isNotPositive(value_with_units? value)
  {
    // NaN needs its own check, because NaN <= 0 is false.
    return isZeroOrNegative(value) || isNaN(value);
  }
  public static bool isZeroOrNegative(value_with_units? value)
  {
    if (value.HasValue)
      return value.Value.ValueInDefaultUnits <= 0;
    return false;
  }
  public static bool isNaN(value_with_units? value)
  {
    if (value.HasValue)
      return MathUtils.isNotANumber(value.Value.ValueInDefaultUnits);
    return false;
  }
}
