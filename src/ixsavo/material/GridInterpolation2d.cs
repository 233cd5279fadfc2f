/*
 * Looks up a value in a two-level table, with groups keyed by y and each group holding rows keyed
 * by x. computeValue brackets y between two groups, interpolates x within each group's rows
 * through interpolateValueInRow, then blends the two results along y with interpolate. A point
 * outside a table's range takes the nearest edge entry, and the returned bool becomes false.
 */
namespace ixsavo.material
{
  using System;

  using jalrofen.util;
  using jalrofen.util.collections;
  using jalrofen.system;
  using ixtaro.numerics;
  using System.Linq;

  internal static class GridInterpolation2d
  {
    public static (value_with_units, bool) computeValue((double x, double y) size,
        (value_with_units groupIndex, (value_with_units rowIndex, value_with_units value)[] rows)[] groups )
    {
      // This takes the first group whose index is at least y, so groups are expected in ascending
      // index order. When no group qualifies, low becomes Length and both brackets clamp to the
      // last group.
      var j = groups.map( ( a, index ) => ( index, a.groupIndex ) ).filter( group => size.y <= group.groupIndex.ValueInDefaultUnits ).map( a => a.Item1 ).first();
      int low = j ?? groups.Length;
      int lowIndex = low - 1;
      var lowGroup = groups[ Math.Max( lowIndex, 0 ) ];
      var highGroup = groups[ Math.Min( low, groups.Length - 1 ) ];
      // The result is exact only when y lies within the group range; a y equal to the first
      // group's index still counts as exact.
      bool isExtrapolated = ( lowIndex == -1 && lowGroup.groupIndex.ValueInDefaultUnits > size.y ) ||
                            low == groups.Length;

      var (lowValue, lowExtrapolated) = interpolateValueInRow( size.x, lowGroup.rows );
      var (highValue, highExtrapolated) = interpolateValueInRow( size.x, highGroup.rows );

      var final = interpolate( size.y, ( lowGroup.groupIndex, lowValue ), ( highGroup.groupIndex, highValue ) );

      bool allExact = !isExtrapolated && !lowExtrapolated && !highExtrapolated;
      return (final, allExact);
    }

    static (value_with_units, bool) interpolateValueInRow( double value, (value_with_units rowIndex, value_with_units value)[] rows )
    {
      var j = rows.map( ( a, index ) => ( index, a.Item1 ) )
          .filter( group => value <= group.Item2.ValueInDefaultUnits ).map( a => a.Item1 ).first();
      int low = j ?? rows.Length;
      int lowIndex = low - 1;
      var lowGroup = rows[ Math.Max( lowIndex, 0 ) ];
      var highGroup = rows[ Math.Min( low, rows.Length - 1 ) ];
      bool isExtrapolated = ( lowIndex == -1 && lowGroup.rowIndex.ValueInDefaultUnits > value ) ||
                              low == rows.Length;
      var final = interpolate( value, lowGroup, highGroup );

      return (final, isExtrapolated );
    } 
    
    static value_with_units interpolate( double x,
      (value_with_units rowIndex, value_with_units value) a, (value_with_units rowIndex, value_with_units value) b )
    {
      var denominator = Math.Abs( b.rowIndex.ValueInDefaultUnits - a.rowIndex.ValueInDefaultUnits );
      // Both bracket entries are the same entry when the target was clamped at an edge, so that
      // edge value is returned unchanged.
      if ( denominator == 0 ) return a.value;
      var numerator = Math.Abs( x - a.rowIndex.ValueInDefaultUnits );
      // Example: indices 10 and 20 with values 100 and 200 and x = 15 give a ratio of 0.5 and a
      // result of 150, carried in the display units of a.
      var ratio = numerator / denominator;
      return ( ratio * b.value.ValueInDefaultUnits + (1 - ratio) * a.value.ValueInDefaultUnits ).withDisplayUnitsOf( a.value );
    }
  }
}
