/*
 * Resolves the strength values of a material record for an optional cross-section. Each value
 * comes from an explicit field when one is set, and otherwise from per-shape tables keyed by the
 * section's largest thickness through find1dRow. The bool in each pair tells whether the value
 * matched a table row exactly. Shear yield can be derived from yield strength, and extreme fiber
 * stress comes from ExtremeFiberStress.
 */
namespace ixsavo.material
{
  using ixsavo.model.material;
  using beamer.model.crosssection;
  using beamer.model.material;
  using ixtaro.numerics;
  using System.Linq;
  using jalrofen.util;
  using jalrofen.util.collections;

  static class MaterialStrength
  {
    public static material_strength_lookup determineValues( CrossSectionModel? maybeSection, material_db_record material, int? degreesClockwise, double? beamLength )
    {
      var thickness = maybeSection?.getThicknesses().Max();
      ShapeSelector? shapeSelection = maybeSection?.getCategory();

      var yieldStrength = material.yieldStrength.map( a => (a, true ) );
      (value_with_units resultingValue, bool isExact)? ysFind = null;
      // The table lookup needs a section and at least one row for its shape or for any; this also
      // keeps find1dRow's Last call from running on an empty set.
      if ( yieldStrength == null && shapeSelection != null && thickness != null && material.yieldStrengths != null
           && material.yieldStrengths.Any( a => a.Item1 == shapeSelection.Value || a.Item1 == ShapeSelector.any ) )
        ysFind = find1dRow( shapeSelection.Value, thickness.Value, material.yieldStrengths );

      yieldStrength = (yieldStrength ?? ysFind );

      var ysShear = material.yieldStrengthShear;


      var us = material.ultimateStrengthTension.map( a => (a, true ) );
      // Ultimate tension falls back from the fixed value to the range minimum, and only then to
      // the thickness table.
      if ( us == null ) us = (material.ultimateStrengthTensionRange?.minimum).map( a => (a, true ) );
      
      var results = (us == null && shapeSelection != null && thickness != null && material.ultimateStrengths != null
                     && material.ultimateStrengths.Any( a => a.Item1 == shapeSelection.Value || a.Item1 == ShapeSelector.any )) ?
        find1dRow( shapeSelection.Value, thickness.Value, material.ultimateStrengths ) : us;
      
      var ucs = material.ultimateStrengthCompression;
      // When compression has no value of its own, it reuses the tension value.
      ucs = ( ucs ?? results?.Item1 );

      var uss = material.ultimateStrengthShear;
      
      var fiberStrength = ExtremeFiberStress.determineFiberStress( maybeSection, material, degreesClockwise ?? 0, beamLength );

      // Unless an explicit shear yield is set, steel derives it as 0.577 times yield, so a yield
      // of 250 gives 144.25; other categories get no factor and leave it null.
      var shearFactor = shearStrengthFactor( material.category );
      var stuff = new material_strength_lookup()
      {
        yieldStrength = yieldStrength,
        yieldStrengthShear = ( ysShear ?? ( ( shearFactor == null || yieldStrength == null ) ? null : yieldStrength.Value.Item1.mul( shearFactor.Value ) ) ),
        ultimateStrengthTension = results,
        ultimateStrengthCompression = ucs,
        ultimateStrengthShear = uss,
        fiberStrength = fiberStrength
      };
      return stuff;
    }


    static double? shearStrengthFactor( string category )
    {
      if ( category == "steel" ) return 0.577;
      return null;
    }


    static (value_with_units resultingValue, bool isExact)
    find1dRow(
        ShapeSelector shapeType,
        double thickness,
        (ShapeSelector shape, value_with_units thickness, value_with_units value)[] rows )
    {
      jalrofen.system.Conditions.assert.notEquals( ShapeSelector.any, shapeType );
      var matchingShapes = rows.filter( a => a.Item1 == shapeType || a.Item1 == ShapeSelector.any ).toArray();

      // Row thickness is an upper bound. With rows 16→355 and 40→345, a thickness of 20 picks 345
      // exactly, while 50 matches no row and falls back to the last row, flagged inexact.
      var possibleRowMatches = matchingShapes.filter( a => thickness <= a.Item2.ValueInDefaultUnits  );
      var matchingRow = possibleRowMatches.first();
      if ( matchingRow != null )
        return (matchingRow.Value.Item3, true);

      var last = matchingShapes.Last();
      return (last.Item3, false);
    }
  }
}
