/*
 * Turns rasterized cross-section paths into drawable parts of a 3D beam. Each edge of every path
 * is extruded along negative Z into a wall quad, which is lit from its normal, projected, and bent
 * by the quad renderer. Each end of the beam gets a face path placed by translation and
 * projection. Culling against a fixed camera direction marks hidden faces, and a weighted depth
 * lets orderByZ sort the parts before drawPolygon paints them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using beamer.common.render;
using beamer.model.render;

using jalrofen.app;
using jalrofen.drawing;
using jalrofen.system;
using jalrofen.util.collections;
using jalrofen.utils;
using jalrofen.vectors;

namespace beamer.view.render;

/// <summary>
/// A drawable face: its screen path, the depth used for sorting, whether it faces away, an optional
/// fill and an edge pen.
/// </summary>
internal class PathPolygon {
    public IGraphicsPath path;
    public double depth;
    public bool culled;
    public color? fill;
    public Pen pen;
}

/// <summary>
/// A wall quad. Corners a and b are shifted along negative Z, while c and d lie on the slice
/// itself.
/// </summary>
internal class Polygon {
    public Vector a;
    public Vector b;
    public Vector c;
    public Vector d;
    public double depth;
    public double topLightIntensity;
    public double sideLightIntensity;
    // Index of the source path; faces of paths after the first are shaded darker.
    public int pathIndex;
    public bool culled;
}

internal static class PolygonPipeline {
    public static (PathPolygon[] walls, PathPolygon[] frontpaths, List<IGraphicsPath> shapes) generate(
        rasterized_path[] path,
        SectionStylesheet stylesheet,
        SectionLayoutOptions options,
        Matrix projection,
        QuadRenderer bender,
        (double, double)? xEndpoints = null,
        (double, double)? yEndpoints = null
    ) {
        Matrix T = options.worldTransform ?? Matrix.Identity;

        // Walls exist only for a positive beam length; otherwise only the two end faces are
        // produced.
        var polygon_extrusions = options.beamLengthWorld > 0 ?
            generatePolygons(stylesheet, path, projection, T, options.beamLengthWorld)
            : new Polygon[0];

        // Right front face graphics paths
        (var rvf, var rightBackFacePaths) = generateFrontFacePaths(path,
            projection,
            T,
            options.maybeBendingCurve?.Last ?? 0d, 
            xEndpoints?.Item2 ?? options.beamLengthWorld!, 
            yEndpoints?.Item2 ?? 0d, 
            true, stylesheet);

        // Left front face graphics paths
        (var lvf, var leftBackFacePaths) = generateFrontFacePaths(path,
            projection, 
            T, 
            options.maybeBendingCurve?.First ?? 0d, 
            xEndpoints?.Item1 ?? 0, 
            yEndpoints?.Item1 ?? 0, 
            false, stylesheet);

        // u spans the edge within the slice (c to d) and v runs along the beam (c to b); these are
        // the axes passed to CreateOpenBentQuad. The fill mixes the side and top colours by the
        // face's light weights.
        var sides = polygon_extrusions.map(p => { 
                Vector u = p.d - p.c;
                Vector v = p.b - p.c;
                var fill = (new Vector(stylesheet.LightedSideDarkColor) * p.sideLightIntensity
                            + new Vector(stylesheet.LightedTopColor) * p.topLightIntensity).ToColor();
                if(p.pathIndex != 0) {
                    fill = (fill).blend(0.3, in colors.Black);
                }
                return new PathPolygon {
                    path = bender.CreateOpenBentQuad(p.c, v, u),
                    depth = p.depth,
                    culled = p.culled,
                    fill = fill,
                    pen = stylesheet.SideFacePen
                };
            }
        ).toArray();

        PathPolygon[] frontFacePolygons = [
            rvf,  // front right side
            lvf   // front left side
        ];

        // Both end faces are culled using the same three points but with opposite sense, so
        // exactly one of them is culled. The per-layer paths of the end that is not culled are
        // returned.
        var backFacePaths = rvf.culled ? leftBackFacePaths : rightBackFacePaths;

        return (sides, frontFacePolygons, backFacePaths);
    }

    private static Polygon[] generatePolygons(
        SectionStylesheet stylesheet,
        rasterized_path[] paths,
        Matrix projection,
        Matrix worldTransform,
        double beamLengthWorld
    ) {
        int pathIndex = 0;
        var polygons = paths.flatMap(path => extrude(path.path, beamLengthWorld, false, worldTransform, pathIndex++)).toArray();

        // Lighting uses normals after the world transform but before projection.
        applyLighting(polygons, stylesheet);
        
        polygons.forEach(p => {
            p.a *= projection;
            p.b *= projection;
            p.c *= projection;
            p.d *= projection;
        });

        return polygons;
    }

    /// <summary>
    /// N points give N - 1 quads, one for each consecutive pair of points, and fewer than two
    /// points give none. Culling is skipped when includeAll is set.
    /// </summary>
    public static IEnumerable<Polygon> extrude(point[] slice, double depth, bool includeAll, Matrix worldTransform, int pathIndex = 0) {
        var results = new List<Polygon>();
        var N = slice.Length;
        for(var i = 0; i < N - 1; i++) {
            int j0 = i;
            int j1 = i + 1;
            var v0 = slice[j0]._3d;
            var v1 = slice[j1]._3d;
            var v0_depth = v0 + new Vector(0, 0, -depth);
            var v1_depth = v1 + new Vector(0, 0, -depth);
            var v3 = v0;
            var v2 = v1;
            var faceForCulling = new Polygon {
                pathIndex = pathIndex,
                a = v0_depth * worldTransform,
                b = v1_depth * worldTransform,
                c = v2 * worldTransform,
                d = v3 * worldTransform,
            };
            var centerpoint = 0.25 * (faceForCulling.a + faceForCulling.b + faceForCulling.c + faceForCulling.d);
            faceForCulling.depth = computeDepth(centerpoint);
            faceForCulling.culled = !includeAll && cull(faceForCulling.a, faceForCulling.b, faceForCulling.c);
            results.Add(faceForCulling);
        }
        return results;
    }

    private static readonly Vector cameraDirection = new Vector(-1, -1, -1).Unit;

    // A face is culled when the normal of the triangle formed by the three points
    // points along the camera direction.
    public static bool cull(Vector a, Vector b, Vector c) {
        // The cross product of the two edges meeting at b is the face normal; a degenerate face
        // with a zero normal is never culled.
        var magnitudeAndDirection = Vector.Cross(a - b, c - b);
        return magnitudeAndDirection.Magnitude > 0 && Vector.Dot(magnitudeAndDirection.Unit, cameraDirection) > 0;
    }

    public static double computeDepth(Vector centerpoint) {
        // Example: a centre at (1, 1, 1) gives depth 1 + 2 + 2 = 5.
        var result = centerpoint.X
                   + 2 * centerpoint.Y
                   + 2 * centerpoint.Z;
        return result;
    }

    private static void applyLighting(IEnumerable<Polygon> polygons, SectionStylesheet stylesheet) {
        foreach(var p in polygons) {
            var direction = Vector.Cross(p.a - p.b, p.c - p.b);
            // Acos of the dot product divided by π maps the angle between the light and the normal
            // to the range 0 to 1. 2·|t − 0.5| then gives 1 when they are parallel or opposite and
            // 0 when they are perpendicular. So a normal along the top light gets top weight 1 and
            // side weight 0.
            var unit = direction.Magnitude <= 0 ? Vector.dim3 : direction.Unit;

            // A face receives the stronger of the light from the top and from the left.
            p.topLightIntensity = Math.Max(
                2 * Math.Abs(Math.Acos(Vector.Dot(stylesheet.topLightDirection, unit)) / Math.PI - 0.5),
                2 * Math.Abs(Math.Acos(Vector.Dot(stylesheet.leftLightDirection, unit)) / Math.PI - 0.5)
            );
            p.sideLightIntensity  = 1 - p.topLightIntensity;
            p.topLightIntensity   = MathUtils.clampToUnity(p.topLightIntensity);
            p.sideLightIntensity  = MathUtils.clampToUnity(p.sideLightIntensity);
        }
    }

    public static void drawPolygon(PathPolygon p, IGraphics g, bool drawWallEdges, double s = 1.0) {
        // The pen is used only when the polygon has one and wall edges are requested. The fill's
        // alpha is scaled by s and written back into p.fill before painting.
        var drawPen = p.pen != null && drawWallEdges;
        var hasFill = p.fill.HasValue;
        if(p.fill.HasValue) {
            p.fill = p.fill.Value.modulateAlpha(s);
        }
        if(hasFill && drawPen) {
            g.FillDrawPath(p.fill!.Value.asBrush(), p.pen, p.path);
        } else if(hasFill) {
            g.FillPath(p.fill!.Value.asBrush(), p.path);
        } else if(drawPen) {
            g.DrawPath(p.pen, p.path);
        }
    }

    private static (PathPolygon, List<IGraphicsPath>) generateFrontFacePaths(
        rasterized_path[] path,
        Matrix projection,
        Matrix worldTransform,
        double screenDy,
        double worldX,
        double worldY,
        bool isFront,
        SectionStylesheet stylesheet
    ) {

        // Points are multiplied as row vectors, so the leftmost matrix applies first. The slice is
        // shifted to z = -worldX and by -worldY, which is the far end of extrude when worldX is
        // the beam length. It is then world-transformed, projected and moved by screenDy on
        // screen.
        var T = Matrix.Translation(Vector.ofValues(new[] { 0d, -worldY, -worldX }))
              * worldTransform
              * projection
              * Matrix.Translation((0d, screenDy, 0d));

        // All layers go into a single GraphicsPath that is closed once at the end. A separate
        // closed path for each layer is also built and returned.
        var frontface_ngon = path.map(rawPath => rawPath.path.map(pt => pt._3d * T).map(v => v.ToPoint()).toArray()).toArray();
        var graphics_path = new GraphicsPath();
        foreach(var polygon in frontface_ngon)
            graphics_path.AddLines(polygon);
        graphics_path.CloseFigure();

        var other_frontface_paths = new List<IGraphicsPath>();
        foreach(var pta in frontface_ngon) {
            var other_graphics_path = new GraphicsPath();
            other_graphics_path.AddLines(pta);
            other_graphics_path.CloseFigure();
            other_frontface_paths.Add(other_graphics_path);
        }

        // Hack: use the first three points of the first path for culling:
        var p = path[0].path;
        // Culling needs at least three points in path[0]; they get only the world transform, as in
        // extrude.
        var a = p[0]._3d * worldTransform;
        var b = p[1]._3d * worldTransform;
        var c = p[2]._3d * worldTransform;

        double topLightMaxIntensity = 0.5;
        double topLightMinIntensity = 0.5;

        var color = (new Vector(stylesheet.LightedSideDarkColor) * topLightMaxIntensity
                    + new Vector(stylesheet.LightedTopColor) * topLightMinIntensity).ToColor();
        // Depth comes from the point (0, 0, worldX) after the world transform, without projection,
        // as with the wall depths.
        var pp = new PathPolygon {
            path = graphics_path,
            culled = isFront ? !cull(a, b, c) : cull(a, b, c),
            depth = computeDepth(
                Vector.ofValues(0, 0, worldX) * worldTransform
            )
        };
        // A stylesheet front-face fill overrides the even half-and-half mix of side and top
        // colours.
        pp.fill = stylesheet.FrontFaceFill ?? color;
        return (pp, other_frontface_paths);
    }

    /// <summary>
    /// Sorted by depth in descending order, so the parts with the largest depth come first.
    /// </summary>
    public static PathPolygon[] orderByZ(PathPolygon[] pathPolygons) => pathPolygons.OrderByDescending(a => a.depth).toArray();
}
