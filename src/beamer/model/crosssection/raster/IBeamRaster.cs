/*
 * Builds outlines of an I-beam whose top and bottom flanges may differ in width, centred on a
 * shared vertical axis at half the wider flange. The description outline has sharp corners only.
 * The detailed outline rounds the flange tips with toe arcs and the web-to-flange junctions with
 * root arcs, sampled by PathUtils at the requested quality. It also tilts the inner flange faces
 * by the optional slope. Both outlines go together to RasterizeUtils.wrap.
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

internal class IBeamRaster: CrossSectionRaster<IBeamCrossSection> {
    protected override point[][] getDescriptionPath(IBeamCrossSection model) {
        // total height
        var th = model.totalHeight;
        // top length
        var tl = model.topSectionLength;
        // top thickness
        var tt = model.topSectionThickness;
        // bottom thickness
        var bt = model.bottomSectionThickness;
        // bottom length
        var bl = model.bottomSectionLength;
        // middle portion thickness
        var m  = model.middleSectionThickness;

        // hL is the axis of symmetry. Each flange shifts right by the gap between hL and half its
        // own length, e.g. top 200 and bottom 150 give hL 100, htdx 0 and hbdx 25.
        var hL = 0.5 * Math.Max((double) tl, (double) bl);
        // h dx top
        var htdx = hL - 0.5 * tl;
        // h dx bottom
        var hbdx = hL - 0.5 * bl;
        // Corners run from the top flange's top-left around the right half, across the bottom
        // flange and up the left half. p13 repeats p1 to close the ring.
        var p1   = new point(htdx, 0);
        var p2   = new point(htdx + tl, 0);
        var p3   = new point(htdx + tl, tt);
        var p4   = new point(hL + 0.5 * m, tt);
        var p5   = new point(hL + 0.5 * m, th - bt);

        var p6 = new point(hbdx + bl, th - bt);
        var p7 = new point(hbdx + bl, th);
        var p8 = new point(hbdx, th);
        var p9 = new point(hbdx, th - bt);

        var p10 = new point(hL - 0.5 * m, th - bt);
        var p11 = new point(hL - 0.5 * m, tt);
        var p12 = new point(htdx, tt);
        var p13 = p1;

        return new[] { new[] { p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11, p12, p13 } };
    }

    protected override rasterized_path[] getPath(IBeamCrossSection model, RasterQuality quality) {
        var height                 = model.totalHeight;
        var middleSectionThickness = model.middleSectionThickness;
        var topLength              = model.topSectionLength;
        var topThickness           = model.topSectionThickness;
        var bottomLength           = model.bottomSectionLength;
        var bottomThickness        = model.bottomSectionThickness;

        // Null radii become 0, which collapses each arc into its centre point and leaves a sharp
        // corner.
        var root_radius = model.root_radius?.ValueInDefaultUnits ?? 0;
        var toe_radius  = model.toe_radius?.ValueInDefaultUnits ?? 0;

        // The slope is a gradient and theta is its angle. With slope 0, every arc below reduces to
        // a plain quarter circle.
        var theta0 = model.flangeSlope ?? 0;
        var theta = Math.Atan(theta0);

        var half_long_one = 0.5 * Math.Max((double) topLength, (double) bottomLength);
        // Half of one flange outstand, ((length − web) / 2) / 2, e.g. topLength 200 and web 10
        // give 47.5.
        var fc            = 0.5 * (0.5 * topLength - 0.5 * middleSectionThickness); // top delta x
        var fb            = 0.5 * (0.5 * bottomLength - 0.5 * middleSectionThickness); // bottom delta x

        // The inner flange face is raised by this much at the tip and lowered by it at the root,
        // relative to the nominal thickness. For example, slope 0.05 with fc 47.5 gives 2.375.
        var ftdyt = theta0 * fc; // top delta y theta
        var fbdyt = theta0 * fb; // bottom delta y theta

        // Correction to each arc centre's height that keeps the arc tangent to the face tilted by
        // theta. It is 0 for slope 0.
        var ti_dx = root_radius * (-theta0 - 1 + 1 / Math.Cos(theta));
        var to_dx = toe_radius  * (-theta0 - 1 + 1 / Math.Cos(theta));

        // Left edges of the top and bottom flanges after centring them on half_long_one.
        var htlWOffset = half_long_one - 0.5 * topLength;
        var hblWOffset = half_long_one - 0.5 * bottomLength;

        // The ring goes through the right toe and root of the top flange, then the right root and
        // toe of the bottom flange, then the bottom edge. It then passes the same four arcs on the
        // left in reverse and ends on the start point. Toe arcs sweep 0 to π/2 − theta and root
        // arcs theta to π/2. The start vector r0 places each arc in its quadrant.
        var path = new[] {
            new[] {
                new point(htlWOffset,              0),
                new point(htlWOffset + topLength,  0),
            }.concat(
                // top right w radius i
                PathUtils.clockwise(
                    new Vector(htlWOffset + topLength - toe_radius, topThickness - toe_radius - (ftdyt + to_dx)),
                    new Vector(toe_radius,                          0),
                    0,
                    Math.PI / 2 - theta,
                    quality
                )
            ).concat(
                // mid right w radius i
                PathUtils.counter_clockwise(
                    new Vector(0.5 * middleSectionThickness + half_long_one + root_radius, topThickness + root_radius + (ftdyt + ti_dx)),
                    new Vector(0,                                                          -root_radius),
                    theta,
                    Math.PI / 2,
                    quality
                )
            ).concat(
                // mid right w radius o
                PathUtils.counter_clockwise(
                    new Vector(0.5 * middleSectionThickness + half_long_one + root_radius, height - bottomThickness - root_radius - (fbdyt + ti_dx)),
                    new Vector(-root_radius,                                               0),
                    0,
                    Math.PI / 2 - theta,
                    quality
                )
            ).concat(
                // bottom right w radius o
                PathUtils.clockwise(
                    new Vector(hblWOffset + bottomLength - toe_radius, height - bottomThickness + toe_radius + (fbdyt + to_dx)),
                    new Vector(0,                                      -toe_radius),
                    theta,
                    Math.PI / 2,
                    quality
                )
            ).concat(
                new[] {
                    new point(hblWOffset + bottomLength, height),
                    new point(hblWOffset,                height),
                }
            ).concat(
                // bottom left w radius o
                PathUtils.clockwise(
                    new Vector(hblWOffset + toe_radius, height - bottomThickness + toe_radius + (fbdyt + to_dx)),
                    new Vector(-toe_radius,             0),
                    0,
                    Math.PI / 2 - theta,
                    quality
                )
            ).concat(
                // bottom left w radius i
                PathUtils.counter_clockwise(
                    new Vector(half_long_one - 0.5 * middleSectionThickness - root_radius, height - bottomThickness - root_radius - (fbdyt + ti_dx)),
                    new Vector(0,                                                          root_radius),
                    theta,
                    Math.PI / 2,
                    quality
                )
            ).concat(
                // mid left w radius i
                PathUtils.counter_clockwise(
                    new Vector(half_long_one - 0.5 * middleSectionThickness - root_radius, topThickness + root_radius + (ftdyt + ti_dx)),
                    new Vector(root_radius,                                                0),
                    0,
                    Math.PI / 2 - theta,
                    quality
                )
            ).concat(
                // top left w radius i
                PathUtils.clockwise(
                    new Vector(htlWOffset + toe_radius, topThickness - toe_radius - (ftdyt + to_dx)),
                    new Vector(0,                       toe_radius),
                    theta,
                    Math.PI / 2,
                    quality
                )
            ).concat(
                new[] {
                    new point(htlWOffset, 0),
                }
            ).toArray<point>(),
        };

        return RasterizeUtils.wrap(path, getDescriptionPath(model));
    }
}
