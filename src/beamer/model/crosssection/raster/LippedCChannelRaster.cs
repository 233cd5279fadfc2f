/*
 * Describes a lipped C-channel as one sharp-cornered closed polygon. The web of the given
 * thickness sits on the left, with flanges of flange_width at top and bottom and a lip turning
 * inward from each flange tip. The detailed outline ignores quality and repeats the same corners,
 * so RasterizeUtils.wrap receives two identical rings.
 */
using beamer.crosssection;
using beamer.model.render;
using jalrofen.drawing;
using jalrofen.util.collections;
using jalrofen.utils;
using jalrofen.vectors;
using ixtaro.numerics;

namespace beamer.model.crosssection.raster;

internal class LippedCChannelRaster: CrossSectionRaster<LippedCChannelCrossSection> {
    protected override point[][] getDescriptionPath(LippedCChannelCrossSection model) {
        var p0 = new point(0, 0);
        var p1 = new point(model.flange_width, 0);
        var p2 = new point(model.flange_width, model.lip_length);
        var p3 = new point(model.flange_width - model.thickness, model.lip_length);
        var p4 = new point(model.flange_width - model.thickness, model.thickness);
        var p5 = new point(model.thickness, model.thickness);
        var p6 = new point(model.thickness, model.totalHeight - model.thickness);
        var p7 = new point(model.flange_width - model.thickness, model.totalHeight - model.thickness);
        var p8 = new point(model.flange_width - model.thickness, model.totalHeight - model.lip_length);
        var p9 = new point(model.flange_width, model.totalHeight - model.lip_length);
        var p10 = new point(model.flange_width, model.totalHeight);
        var p11 = new point(0, model.totalHeight);
        var p12 = p0;
        return new[] {
            new[] {
                p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11, p12
            },
        };
    }

    /// <summary>
    /// The corners go along the top, down the top lip, back under the top flange and down the web's
    /// inner face. They then go out over the bottom flange, up the bottom lip, and back along the
    /// bottom and left edges; p12 repeats p0. The ring stays simple only while lip_length &gt;
    /// thickness and flange_width &gt; 2 × thickness.
    /// </summary>
    protected override rasterized_path[] getPath(LippedCChannelCrossSection model, RasterQuality quality) {
        var height = model.totalHeight;
        var t      = model.thickness;
        var fw     = model.flange_width;
        var l      = model.lip_length;

        var p0  = new point(0, 0);
        var p1  = new point(fw, 0);
        var p2  = new point(fw, l);
        var p3  = new point(fw - t, l);
        var p4  = new point(fw - t, t);
        var p5  = new point(t, t);
        var p6  = new point(t, height - t);
        var p7  = new point(fw - t, height - t);
        var p8  = new point(fw - t, height - l);
        var p9  = new point(fw, height - l);
        var p10 = new point(fw, height);
        var p11 = new point(0, height);
        var p12 = p0;

        var path = new[] {
            new[] {
                p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11, p12,
            },
        };

        return RasterizeUtils.wrap(path, getDescriptionPath(model));
    }
}
