/*
 * Outlines a solid rectangle from (0,0) to (width,height). Both the description path and the
 * rasterized path are the same closed five-point rectangle, with the first point repeated to close
 * it.
 */
using beamer.crosssection;
using beamer.model.render;
using jalrofen.drawing;
using jalrofen.util.collections;


namespace beamer.model.crosssection.raster
{
  class RectangularSolidRaster : CrossSectionRaster<RectangularSolidCrossSection>
  {
    protected override point[][] getDescriptionPath(RectangularSolidCrossSection model)
    {
      var point1 = new point(0, 0);
      var point2 = new point(model.width, 0);
      var point3 = new point(model.width, model.height);
      var point4 = new point(0, model.height);
      var point5 = point1;

      return [[point1, point2, point3, point4, point5]];
    }

    protected override rasterized_path[] getPath(RectangularSolidCrossSection model, RasterQuality quality)
    {
      var height = model.height;
      var width = model.width;
      // Flattening a single-element array yields the same five points. No arcs are involved, so
      // quality does not affect the result.
      var outerPoints =
        new[]
        {
          new point[]
          {
            new(0, 0),
            new(width, 0),
            new(width, height),
            new(0, height),
            new(0, 0)
          }
        }.flatMap().toArray();

      // The only loop is the outer boundary, because the section has no hole.
      return
        RasterizeUtils.wrap(
          new[]
          {
            outerPoints.toArray()
          },
          getDescriptionPath(model));
    }
  }
}
