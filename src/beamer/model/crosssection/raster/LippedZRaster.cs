/*
 * Describes a lipped Z-section as one sharp-cornered closed polygon. The web is centred on x 0,
 * the top flange runs right and the bottom flange runs left. Each flange tip has a lip turning
 * back toward the other flange. The detailed outline ignores quality and repeats the description
 * corners, so RasterizeUtils.wrap receives two identical rings.
 */
using beamer.crosssection;
using beamer.model.render;
using jalrofen.drawing;
using jalrofen.util.collections;
using jalrofen.utils;
using jalrofen.vectors;
using ixtaro.numerics;

namespace beamer.model.crosssection.raster;

internal class LippedZRaster: CrossSectionRaster<LippedZCrossSection> {
    protected override point[][] getDescriptionPath(LippedZCrossSection model) {
        // Offsetting by half the thickness centres the web on x 0. For example, thickness 2, top
        // flange 60 and bottom flange 50 put p0 at x −1, the top tip at 59 and the bottom tip p7
        // at −49.
        var p0 = new point(-0.5 * model.thickness, 0);
        var p1 = new point(-0.5 * model.thickness + model.top_flange_width, 0);
        var p2 = new point(-0.5 * model.thickness + model.top_flange_width, model.lip_length);
        var p3 = new point(-0.5 * model.thickness + model.top_flange_width - model.thickness, model.lip_length);
        var p4 = new point(-0.5 * model.thickness + model.top_flange_width - model.thickness, model.thickness);
        var p5 = new point(-0.5 * model.thickness + model.thickness, model.thickness);
        var p6 = new point(-0.5 * model.thickness + model.thickness, model.depth);
        var p7 = new point(0.5 * model.thickness - model.bottom_flange_width, model.depth);
        var p8 = new point(0.5 * model.thickness - model.bottom_flange_width, model.depth - model.lip_length);
        var p9 = new point(0.5 * model.thickness - (model.bottom_flange_width - model.thickness), model.depth - model.lip_length);
        var p10 = new point(0.5 * model.thickness - (model.bottom_flange_width - model.thickness), model.depth - model.thickness);
        var p11 = new point(-0.5 * model.thickness, model.depth - model.thickness);
        var p12 = p0;
        return new[] {
            new[] {
                p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11, p12
            },
        };
    }

    protected override rasterized_path[] getPath(LippedZCrossSection model, RasterQuality quality) {
        var depth = model.depth;
        var t     = model.thickness;
        var tw    = model.top_flange_width;
        var bw    = model.bottom_flange_width;
        var lip   = model.lip_length;

        // The right web face (p5 to p6) runs down to the bottom edge and the left web face (p11
        // back to p0) runs up to the top edge, so each flange joins the web on its own side.
        var p0  = new point(-0.5 * t, 0);

        var p1  = new point(-0.5 * t + tw, 0);
        var p2  = new point(-0.5 * t + tw, lip);
        var p3  = new point(-0.5 * t + tw - t, lip);
        var p4  = new point(-0.5 * t + tw - t, t);
        var p5  = new point(-0.5 * t + t, t);
        var p6  = new point(-0.5 * t + t, depth);
        var p7  = new point(0.5 * t - bw, depth);
        var p8  = new point(0.5 * t - bw, depth - lip);
        var p9  = new point(0.5 * t - (bw - t), depth - lip);
        var p10 = new point(0.5 * t - (bw - t), depth - t);
        var p11 = new point(-0.5 * t, depth - t);
        var p12 = p0;

        var path = new[] {
            new[] {
                p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11, p12,
            },
        };

        return RasterizeUtils.wrap(path, getDescriptionPath(model));
    }
}
