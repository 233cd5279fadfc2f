/*
 * Outlines a T section with the flange between y=0 and topSectionThickness and the web running on
 * to totalHeight. The shape is centred at half the flange length. getDescriptionPath gives a
 * sharp-cornered nine-point closed polygon. getPath follows the same route but adds an optional
 * flange slope and root fillets where the flange underside meets the web. It then wraps the single
 * loop with the description path.
 */
using System;
using beamer.crosssection;
using beamer.model.render;
using jalrofen.drawing;
using jalrofen.util.collections;
using SysMath = System.Math;
using static System.Linq.Enumerable;


namespace beamer.model.crosssection.raster
{
  class TBeamRaster : CrossSectionRaster<TBeamCrossSection>
  {
    protected override point[][] getDescriptionPath(TBeamCrossSection model)
    {
      // Since center is half the flange length, top1X always comes out 0. For a flange length of
      // 100 and a web 10 thick, the web edges fall at x = 45 and 55.
      var center = 0.5 * (double)model.topSectionLength;
      var top1X = center - (0.5 * (double)model.topSectionLength);
      var point1 = new point(top1X, 0);
      var point2 = new point(top1X + model.topSectionLength, 0);
      var point3 = new point(top1X + model.topSectionLength, model.topSectionThickness);
      var point4 = new point(center + 0.5 * (double)model.middleSectionThickness,
        model.topSectionThickness);
      var point5 = new point(center + 0.5 * (double)model.middleSectionThickness, model.totalHeight);
      var point6 = new point(center - 0.5 * (double)model.middleSectionThickness, model.totalHeight);
      var point7 = new point(center - 0.5 * (double)model.middleSectionThickness,
        model.topSectionThickness);
      var point8 = new point(top1X, model.topSectionThickness);
      var point9 = point1;

      return
      [
        [point1, point2, point3, point4, point5, point6, point7, point8, point9]
      ];
    }

    protected override rasterized_path[] getPath(TBeamCrossSection model, RasterQuality quality)
    {
      var totalHeight = model.totalHeight;
      var middleSectionThickness = model.middleSectionThickness;
      var topSectionLength = model.topSectionLength;
      var topSectionThickness = model.topSectionThickness;

      var rootRadius = model.root_radius?.ValueInDefaultUnits ?? 0;
      // A missing root radius or slope counts as 0.
      var flangeSlope = model.flangeSlope ?? 0;

      // The slope is treated as a tangent and turned into an angle for the fillet arcs.
      var angleFlangeToVerticalWeb = SysMath.Atan(flangeSlope);
      // This is half the flange overhang times the slope. For flange 100, web 10 and slope 0.05,
      // it is 0.5 × 45 × 0.05 = 1.125, so the flange tips end at topSectionThickness − 1.125.
      var lengthFlangeToVerticalWeb = 0.5 * (0.5 * (double)topSectionLength -
                                             0.5 * (double)middleSectionThickness) *
                                      flangeSlope;

      // Equals r(1/cos a − slope − 1), an extra shift of the fillet centres that is 0 when the
      // slope is 0, because cos 0 = 1.
      var heightOffset = -rootRadius * flangeSlope +
                         rootRadius / SysMath.Cos(angleFlangeToVerticalWeb) - rootRadius;

      var center = 0.5 * (double)topSectionLength;

      var top1X = center - (0.5 * (double)topSectionLength);
      // The route runs along the top edge left to right, down the right tip, round the right
      // fillet, across the web end at totalHeight from right to left, round the left fillet, down
      // the left tip, and back to (top1X,0) to close. The fillet centres are placed r beyond the
      // web edges, at topSectionThickness + r + L + heightOffset. The right arc starts at the
      // flange angle and sweeps PI/2, while the left starts at 0 and sweeps PI/2 minus that angle.
      var outerPoints =
        new[]
        {
          new point[]
          {
            new(top1X, 0),
            new(top1X + topSectionLength, 0),
            new(top1X + topSectionLength, (double)topSectionThickness - lengthFlangeToVerticalWeb),
          },
          PathUtils.counter_clockwise(
            (center + 0.5 * (double)middleSectionThickness + rootRadius, (double)topSectionThickness + rootRadius + (lengthFlangeToVerticalWeb + heightOffset),
              0),
            (0, -rootRadius, 0),
            angleFlangeToVerticalWeb,
            +SysMath.PI / 2,
            quality),
          new point[]
          {
            new(center + 0.5 * (double)middleSectionThickness, (double)totalHeight),
            new(center - 0.5 * (double)middleSectionThickness, (double)totalHeight)
          },
          PathUtils.counter_clockwise(
            (center - 0.5 * (double)middleSectionThickness - rootRadius, (double)topSectionThickness + rootRadius + (lengthFlangeToVerticalWeb + heightOffset),
              0),
            (+rootRadius, 0, 0),
            0,
            +SysMath.PI / 2 - angleFlangeToVerticalWeb,
            quality),
          new point[]
          {
            new(top1X, (double)topSectionThickness - lengthFlangeToVerticalWeb),
            new(top1X, 0),
          }
        }.flatMap().toArray();

      return
        RasterizeUtils.wrap(
          new[]
          {
            outerPoints
          },
          getDescriptionPath(model));
    }
  }
}
