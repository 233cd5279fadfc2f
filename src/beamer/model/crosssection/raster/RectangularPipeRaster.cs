/*
 * Builds the drawing geometry for a hollow rectangular section with the origin at the outer
 * bottom-left corner, x along the width and y along the height. getDescriptionPath returns the
 * sharp-cornered outline as two closed rectangles: the outer boundary and the inner one, inset by
 * the wall thicknesses. getPath builds the rasterized path as two closed loops. The outer loop has
 * four corner arcs at the outer radius and the inner loop has four at the inner radius. It then
 * passes both loops, together with the description outline, to RasterizeUtils.wrap.
 */
using System;
using beamer.crosssection;
using beamer.model.render;
using jalrofen.drawing;
using jalrofen.util.collections;
using jalrofen.vectors;
using SysMath = System.Math;

namespace beamer.model.crosssection.raster
{
  class RectangularPipeRaster : CrossSectionRaster<RectangularPipeCrossSection>
  {
    protected override point[][] getDescriptionPath(RectangularPipeCrossSection model)
    {
      var point1 = new point(0, 0);
      var point2 = new point(model.totalWidth, 0);
      var point3 = new point(model.totalWidth, model.totalHeight);
      var point4 = new point(0, model.totalHeight);
      // Repeating the first point closes the outer rectangle, so the group holds five points for
      // four sides.
      var point5 = point1;

      // The inner rectangle is inset by verticalWallThickness in x and horizontalWallThickness in
      // y. For example, width 100 and vertical wall 4 give inner x from 4 to 96. The inner
      // rectangle is traced up the left side first, which is the opposite order to the outer one.
      var point6 = new point(model.verticalWallThickness, model.horizontalWallThickness);
      var point7 = new point(model.verticalWallThickness,
        model.totalHeight - model.horizontalWallThickness);
      var point8 = new point(model.totalWidth - model.verticalWallThickness,
        model.totalHeight - model.horizontalWallThickness);
      var point9 = new point(model.totalWidth - model.verticalWallThickness, model.horizontalWallThickness);
      var point10 = point6;

      return
      [
        [point1, point2, point3, point4, point5],
        [point6, point7, point8, point9, point10]
      ];
    }

    protected override rasterized_path[] getPath(RectangularPipeCrossSection model, RasterQuality quality)
    {
      var height = model.totalHeight;
      var width = model.totalWidth;
      var thickness1 = model.horizontalWallThickness;
      var thickness2 = model.verticalWallThickness;
      // A missing corner radius counts as 0, so the arc centres sit on the rectangle corners
      // themselves.
      var cornerRadius1 = model.outer_radius?.ValueInDefaultUnits ?? 0;
      var cornerRadius2 = model.inner_radius?.ValueInDefaultUnits ?? 0;

      // Each outer corner arc is given a point set in by the radius from its corner and sweeps
      // -PI/2. With width 100, height 50 and radius 5, the four centres are (5,5), (95,5), (95,45)
      // and (5,45).
      var outerPoints1 = PathUtils.counter_clockwise(
        (cornerRadius1, cornerRadius1, 0),
        (-cornerRadius1, 0, 0),
        0,
        -SysMath.PI / 2,
        quality);
      var outerPoints =
        new[]
        {
          outerPoints1,
          PathUtils.counter_clockwise(
            ((double)width - cornerRadius1, (double)cornerRadius1, 0),
            (0, -cornerRadius1, 0),
            0,
            -SysMath.PI / 2,
            quality),
          PathUtils.counter_clockwise(
            ((double)width - cornerRadius1, (double)height - cornerRadius1, 0),
            (cornerRadius1, 0, 0),
            0,
            -SysMath.PI / 2,
            quality),
          PathUtils.counter_clockwise(
            ((double)cornerRadius1, (double)height - cornerRadius1, 0),
            (0, cornerRadius1, 0),
            0,
            -SysMath.PI / 2,
            quality),
          outerPoints1.toArray()[..1]
        }.flatMap().toArray();
      // Inner arc centres are offset from the outer edges by the wall thickness plus the inner
      // radius, and they sweep +PI/2, the opposite sign to the outer arcs.
      var innerPoints1 = PathUtils.counter_clockwise(
        (thickness2 + cornerRadius2, thickness1 + cornerRadius2, 0),
        (0, -cornerRadius2, 0),
        0,
        SysMath.PI / 2,
        quality);
      var innerPoints =
        new[]
        {
          innerPoints1,
          PathUtils.counter_clockwise(
            (thickness2 + cornerRadius2, (double)height - thickness1 - cornerRadius2,
              0),
            (-cornerRadius2, 0, 0),
            0,
            +SysMath.PI / 2,
            quality),
          PathUtils.counter_clockwise(
            ((double)width - thickness2 - cornerRadius2,
              (double)height - thickness1 - cornerRadius2, 0),
            (0, cornerRadius2, 0),
            0,
            +SysMath.PI / 2,
            quality),
          PathUtils.counter_clockwise(
            ((double)width - thickness2 - cornerRadius2, thickness1 + cornerRadius2, 0),
            (cornerRadius2, 0, 0),
            0,
            +SysMath.PI / 2,
            quality),
          innerPoints1.toArray()[..1]
        }.flatMap().toArray();

      // The rasterized loops and the sharp description outline go to wrap together.
      return
        RasterizeUtils.wrap(
          new[]
          {
            outerPoints,
            innerPoints
          },
          getDescriptionPath(model)
        );
    }
  }
}
