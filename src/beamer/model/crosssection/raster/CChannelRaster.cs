/*
 * Builds two outlines of a C-channel profile. The first is a polygon with sharp corners only, used
 * as the description. The second rounds each flange's tip and its junction with the web with arcs
 * sampled by PathUtils at the requested quality. Both outlines go together to RasterizeUtils.wrap.
 * The web lies on the left from x 0 to its thickness, the flanges run right, and y grows from the
 * top edge (0) to the bottom (totalHeight).
 */
using System;
using beamer.crosssection;
using beamer.model.render;
using jalrofen.drawing;
using jalrofen.util.collections;
using jalrofen.utils;
using jalrofen.vectors;
using ixtaro.numerics;

namespace beamer.model.crosssection.raster;

internal class CChannelRaster: CrossSectionRaster<CChannelCrossSection> {
    /// <summary>
    /// Traces the eight sharp corners from the top-left: along the top flange, back under it, down
    /// the web's inner face, out along the bottom flange and back up the left edge. p8 repeats p0
    /// to close the ring.
    /// </summary>
    protected override point[][] getDescriptionPath(CChannelCrossSection model) {
        var p0 = new point(0, 0);
        var p1 = new point(model.topSectionLength, 0);
        var p2 = new point(model.topSectionLength, model.topSectionThickness);
        var p3 = new point(model.middleSectionThickness, model.topSectionThickness);
        var p4 = new point(model.middleSectionThickness, model.totalHeight - model.bottomSectionThickness);
        var p5 = new point(model.bottomSectionLength, model.totalHeight - model.bottomSectionThickness);
        var p6 = new point(model.bottomSectionLength, model.totalHeight);
        var p7 = new point(0, model.totalHeight);
        var p8 = p0;
        return new[] {
            new[] {
                p0, p1, p2, p3, p4, p5, p6, p7, p8
            },
        };
    }

    protected override rasterized_path[] getPath(CChannelCrossSection model, RasterQuality quality) {
        var height                 = model.totalHeight;
        var middleSectionThickness = model.middleSectionThickness;
        var topLength              = model.topSectionLength;
        var topThickness           = model.topSectionThickness;
        var bottomLength           = model.bottomSectionLength;
        var bottomThickness        = model.bottomSectionThickness;

        // A missing radius becomes 0, which PathUtils turns into a single corner point instead of
        // an arc.
        var root_radius = model.root_radius?.ValueInDefaultUnits ?? 0;
        var toe_radius  = model.toe_radius?.ValueInDefaultUnits ?? 0;

        // flangeSlope is a gradient of the inner flange faces, and absent means flat. theta is its
        // angle, e.g. slope 0.1 gives about 0.0997 rad.
        var theta0 = model.flangeSlope ?? 0;
        var theta = Math.Atan(theta0);

        // Half the flange outstand beyond the web. Times the slope, this is how far the inner face
        // sits above topThickness at the toe and below it at the root, e.g. topLength 100, web 10
        // and slope 0.1 give tdx 45 and tdyt 4.5.
        var tdx  = 0.5 * (topLength - middleSectionThickness); // top delta x
        var bdx  = 0.5 * (bottomLength - middleSectionThickness); // bottom delta x
        var tdyt = theta0 * tdx; // top delta y theta
        var bdyt = theta0 * bdx; // bottom delta y theta

        // Extra vertical shift of each arc centre that keeps the arc tangent to the tilted face.
        // It is 0 for slope 0, and for slope 0.1 with radius 10 it is about 10 × (−0.1 − 1 +
        // 1.005) ≈ −0.95.
        var ti_dx = root_radius * (-theta0 - 1 + 1 / Math.Cos(theta));
        var to_dx = toe_radius  * (-theta0 - 1 + 1 / Math.Cos(theta));

        // Toe arcs sweep 0 to π/2 − theta and root arcs sweep theta to π/2, so each arc ends along
        // the tilted face. The last point repeats the first to close the ring.
        var path =
            new point[][] {
                new[] {
                    new point(0, 0),
                    new point(topLength, 0),
                }.concat(
                    // top right ri/to
                    PathUtils.clockwise(
                        new Vector(topLength  - toe_radius, topThickness - toe_radius - (tdyt + to_dx)),
                        new Vector(toe_radius,              0),
                        0,
                        Math.PI / 2 - theta,
                        quality
                    )
                ).concat(
                    // mid right ri/to
                    PathUtils.counter_clockwise(
                        new Vector(middleSectionThickness   + root_radius, topThickness + root_radius + (tdyt + ti_dx)),
                        new Vector(0,                       -root_radius),
                        theta,
                        Math.PI / 2,
                        quality
                    )
                ).concat(
                    // mid right ro/to
                    PathUtils.counter_clockwise(
                        new Vector(middleSectionThickness   + root_radius, height - bottomThickness - root_radius - (bdyt + ti_dx)),
                        new Vector(-root_radius,            0),
                        0,
                        Math.PI / 2 - theta,
                        quality
                    )
                ).concat(
                    // bottom right ro/to
                    PathUtils.clockwise(
                        new Vector(bottomLength             - toe_radius, height - bottomThickness + toe_radius + (bdyt + to_dx)),
                        new Vector(0,                       -toe_radius),
                        theta,
                        Math.PI / 2 ,
                        quality
                    )
                ).concat(
                    new[] {
                        new point(bottomLength, height),
                        new point(0, height),
                        new point(0, 0),
                    }
                ).toArray<point>(),
            };

        return RasterizeUtils.wrap(path, getDescriptionPath(model));
    }
}
