/*
 * Describes a solid round bar by one marker group centred on the origin: a point on the radius
 * along +x, the centre, and a point on the radius along +y. The same group is passed as both the
 * points and the description path to RasterizeUtils.wrapAugmented with the quality.
 */
using jalrofen.drawing;
using beamer.crosssection;
using beamer.model.render;


namespace beamer.model.crosssection.raster
{
  class RoundSolidRaster : CrossSectionRaster<RoundSolidCrossSection>
  {
    protected override point[][] getDescriptionPath(RoundSolidCrossSection model)
    {
      // The radius is half the diameter, so diameter 40 gives the points (20,0), (0,0) and (0,20).
      var radius = (double)model.diameter / 2;
      var point1 = new point(radius, 0);
      var point2 = new point(0, radius);
      var point3 = new point(0, 0);
      return [[point1, point3, point2]];
    }

    protected override rasterized_path[] getPath(RoundSolidCrossSection model, RasterQuality quality)
    {
      var radius = (double)model.diameter / 2;
      var point1 = new point(radius, 0);
      var point2 = new point(0, radius);
      var point3 = new point(0, 0);
      point[][] pointgroups = [[point1, point3, point2]];
      return RasterizeUtils.wrapAugmented(
        pointgroups,
        getDescriptionPath(model),
        quality
      );
    }
  }
}
