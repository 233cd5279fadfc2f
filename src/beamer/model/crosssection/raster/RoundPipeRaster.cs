/*
 * Describes a round tube by marker points centred on the origin, not by a sampled circle. Each
 * circle gets one group: a point on its radius along +x, the centre, and a point a quarter turn
 * away. getPath builds the same groups and passes them, with the description path and quality, to
 * RasterizeUtils.wrapAugmented.
 */
using jalrofen.drawing;
using beamer.crosssection;
using beamer.model.render;

namespace beamer.model.crosssection.raster
{
  class RoundPipeRaster : CrossSectionRaster<RoundPipeCrossSection>
  {
    protected override point[][] getDescriptionPath(RoundPipeCrossSection model)
    {
      // Radii are half the diameters. Outer diameter 60 and inner 50 give the groups
      // (30,0),(0,0),(0,30) and (25,0),(0,0),(0,-25).
      var radius = (double)model.outerDiameter / 2;
      var point1 = new point(radius, 0);
      var point2 = new point(0, radius);
      var iRadius = (double)model.innerDiameter / 2;
      var point3 = new point(iRadius, 0);
      // The inner group's third point lies below the centre at (0,-iRadius), while the outer one
      // lies above at (0,radius).
      var point4 = new point(0, -iRadius);
      var point5 = new point(0, 0);

      return [[point1, point5, point2], [point3, point5, point4]];
    }

    protected override rasterized_path[] getPath(RoundPipeCrossSection model, RasterQuality quality)
    {
      var outerDiameter = model.outerDiameter;
      var innerDiameter = (double)model.innerDiameter;
      var radius = (double)outerDiameter / 2;
      var point1 = new point(radius, 0);
      var point2 = new point(0, radius);
      var iRadius = (double)innerDiameter / 2;
      var point3 = new point(iRadius, 0);
      var point4 = new point(0, -iRadius);
      var point5 = new point(0, 0);
      point[][] pointgroups = [[point1, point5, point2], [point3, point5, point4]];

      return RasterizeUtils.wrapAugmented(
        pointgroups,
        getDescriptionPath(model),
        quality
      );
    }
  }
}
