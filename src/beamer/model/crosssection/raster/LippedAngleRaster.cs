/*
 * Describes a lipped angle as one sharp-cornered closed polygon of uniform thickness. A horizontal
 * leg runs along y 0 and ends in a lip turning down. A vertical leg runs down x 0 and ends in a
 * lip turning right. No arcs are drawn, so the detailed outline ignores quality and repeats the
 * description outline.
 */
using beamer.crosssection;
using beamer.model.render;
using jalrofen.drawing;
using jalrofen.util.collections;
using jalrofen.utils;
using jalrofen.vectors;
using ixtaro.numerics;

namespace beamer.model.crosssection.raster;

internal class LippedAngleRaster: CrossSectionRaster<LippedAngleCrossSection> {
    protected override point[][] getDescriptionPath(LippedAngleCrossSection model) {
        var p0 = new point(0, 0);
        var p1 = new point(model.horizontal_leg_length, 0);
        var p2 = new point(model.horizontal_leg_length, model.lip_length);
        // The ring does not cross itself only while lip_length exceeds thickness, since the lip's
        // inner edge runs from y lip_length back up to y thickness.
        var p3 = new point(model.horizontal_leg_length - model.thickness, model.lip_length);
        var p4 = new point(model.horizontal_leg_length - model.thickness, model.thickness);
        var p5 = new point(model.thickness, model.thickness);
        var p6 = new point(model.thickness, model.vertical_leg_length - model.thickness);
        var p7 = new point(model.lip_length, model.vertical_leg_length - model.thickness);
        var p8 = new point(model.lip_length, model.vertical_leg_length);
        var p9 = new point(0, model.vertical_leg_length);
        var p10 = p0;
        return new[] {
            new[] {
                p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10,
            },
        };
    }

    /// <summary>
    /// The corners match getDescriptionPath one for one, so wrap receives two identical rings. p10
    /// repeats p0 to close the ring.
    /// </summary>
    protected override rasterized_path[] getPath(LippedAngleCrossSection model, RasterQuality quality) {
        var l = model.horizontal_leg_length;
        var h = model.lip_length;
        var v = model.vertical_leg_length;
        var t = model.thickness;

        var p0 = new point(0, 0);
        var p1 = new point(l, 0);
        var p2 = new point(l, h);
        var p3 = new point(l - t, h);
        var p4 = new point(l - t, t);
        var p5 = new point(t, t);
        var p6 = new point(t, v - t);
        var p7 = new point(h, v - t);
        var p8 = new point(h, v);
        var p9 = new point(0, v);

        var p10 = p0;
        var path = new[] {
            new[] { p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10 },
        };

        return RasterizeUtils.wrap(path, getDescriptionPath(model));
    }
}
