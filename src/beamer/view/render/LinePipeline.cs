/*
 * Builds a screen polyline for the bent beam. Each sample of the renderer's x and y arrays becomes
 * a world point, is optionally transformed, and is then scaled into the beam's screen box.
 */
using beamer.common;
using beamer.common.render;

using jalrofen.drawing;
using jalrofen.vectors;

namespace beamer.view.render;

internal static class LinePipeline {
    public static GraphicsPath createLine(SectionLayoutOptions options, QuadRenderer bender) {
        var N = bender.xVector.Length;

        var pts = new point[N];

        var L = options.beamLengthWorld;
        var left = options.screenBeamLeft.Value;
        var centerY = options.screenBeamCenterY.Value;
        // S is screen units per world unit. With width 500 and length 10, S is 50; an x sample of
        // 0.5 then lands 250 right of left, and a y sample of 20 lands 20 from centerY when there
        // is no transform.
        var S = options.screenBeamWidth.Value / L;
        for(var i = 0; i < N; i++) {
            var old = new Vector(0, L * bender.xVector[i], bender.yVector[i] / S);
            if(options.worldTransform != null)
                old = old * options.worldTransform;
            var result = new point(S * old.Y + left, S * old.Z + centerY);
            pts[i] = result;
        }
        var gr = new GraphicsPath();

        gr.AddLines(pts);

        return gr;
    }
}
