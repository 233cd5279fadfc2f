/*
 * Produces transformed point paths from a cross-section model. CrossSectionRaster supplies raw
 * paths for the model's render hint and quality. generateTransform centers the first path's
 * bounding box on the origin and rotates it, and transformPath applies that to both the path and
 * legacyPath of every entry. The wrap helpers pair new-style paths with legacy ones by index. A
 * legacy path of exactly three points is treated as a circle and is expanded into a polygon whose
 * number of sides comes from the raster quality.
 */
using System;
using System.Linq;
using beamer.model.crosssection;
using beamer.model.crosssection.raster;
using beamer.model.render;
using jalrofen.drawing;
using jalrofen.system;
using jalrofen.util.collections;
using jalrofen.vectors;
using static beamer.crosssection.ShapePropertiesCalculator;
using static jalrofen.util.collections.SystemCollectionsExtensions;

namespace beamer.crosssection;

static class RasterizeUtils
{
    
    /// <summary>
    /// Pairs the entries by index, so pathV1 needs at least as many entries as pathV2.
    /// </summary>
    public static rasterized_path[] wrap(in point[][] pathV2, point[][] pathV1)
        => pathV2
            .map((v2, index) => new rasterized_path()
            {
                path = v2,
                legacyPath = pathV1[index]
            })
            .ToArray();
    public static rasterized_path[] wrapAugmented(in point[][] pathV2, point[][] pathV1, RasterQuality precision)
        => pathV2
            .map((v2, index) =>
            {
                return augmentCircle(pathV2: v2, pathV1: pathV1[index], precision);
            })
            .ToArray();

    /// <summary>
    /// A three-point legacy path is read as start point, center and end point of a circle. Both
    /// forms are then replaced by sampled polygons, and the index mapping marks positions 0 and
    /// half-way around.
    /// </summary>
    private static rasterized_path augmentCircle(in point[] pathV2, in point[] pathV1, in RasterQuality precision)
    {
        var circle_sections = (int) precision;
    var FIXED_INDEXES_IN_V1 = new int[]{0, circle_sections / 2 };
        if (pathV1.Length == 3)
        {
                return new rasterized_path()
                {
                    path = augment(pathV2, circle_sections),
                    legacyPath = augment(pathV1, circle_sections),
                    maybeIndexMapping = FIXED_INDEXES_IN_V1
                };
        }
        return new rasterized_path()
        {
            path = pathV2,
            legacyPath = pathV1
        };
    }


    /// <summary>
    /// Uses point 1 as the center and the distance to point 0 as the radius. The sign of the cross
    /// product's z component sets the winding, and clockwise input fills the array from the end so
    /// the polygon keeps that orientation.
    /// </summary>
    private static point[] augment(point[] pathV1, int CIRCLE_SECTIONS)
    {
        var A0 = pathV1[0].asVector();
        var A  = pathV1[1].asVector();
        var A1 = pathV1[2].asVector();

        var normal = Vector.Cross((A0 - A)._3d, (A1 - A)._3d);
        var rotation = Vector.ofValues(0,0,1);
        var R = (A0 - A).Magnitude;

        
        var areAntiClockwise = Vector.Dot(normal, rotation) > 0; 


        var new_path = new point[CIRCLE_SECTIONS+1];
        var centerX = A.X;
        var centerY = A.Y;
        // For example, 8 sections give steps of π/4, with j running from 0 to 8.
        double stepAngle = (1.0 / CIRCLE_SECTIONS) * 2 * Math.PI;
        for (int j = 0; j <= CIRCLE_SECTIONS; j++)
        {
            double angle = j * stepAngle;

            new_path[areAntiClockwise ? j : CIRCLE_SECTIONS - j] = new point(centerX + R * Math.Cos(angle), centerY + R * Math.Sin(angle));
        }

        // Sets the last point to exactly the first point, so floating error in cos/sin at 2π
        // cannot leave the outline slightly open.
        new_path[CIRCLE_SECTIONS] = new_path[0];//closed path.

        return new_path;
    }


    /// <summary>
    /// Chords are cut from the untransformed paths, so the cut lines are horizontal in the model's
    /// own frame. They are then moved with the same matrix as the outline. When cuts is null, no
    /// chords are returned.
    /// </summary>
    public static (rasterized_path[] path, (point a, point b)[] cuts) rasterizeForDrawing(in CrossSectionModel model, in int degreesClockwise, in int? cuts, RasterQuality quality)
    {
        var path = CrossSectionRaster.create(model.renderHint).getPath(model, quality);
        var T = generateTransform(degreesClockwise, path);
        (point a, point b)[]? _cuts = null;

        if (cuts != null)
        {
            _cuts = PathChordExtractor.slice(path, cuts.Value).map(a => (ced(a.Item1), ced(a.Item2))).toArray();
            
            point ced(point src) => (src.asVector() * T).ToPoint();

            
        }
        
        
        return (transformPath(path, T), _cuts);
    }
    
    public static rasterized_path[] rasterize(in CrossSectionModel model, in double degreesClockwise, in RasterQuality quality)
    {
        var source = CrossSectionRaster.create(model.renderHint).getPath(model, quality);
        var T = generateTransform(degreesClockwise, source);
        return transformPath(source, T);
    }

    /// <summary>
    /// Translates first and then rotates, so the shape turns about its bounding box center. The
    /// angle is reduced modulo 360 before being turned into radians; for example, 450° becomes 90°,
    /// which is π/2.
    /// </summary>
    public static Matrix generateTransform(double degreesClockwise, rasterized_path[] rawRasterized) => Matrix.Translation(-rectangle.WrapperFor(rawRasterized[0].path).Center) * Matrix.RotationZ((degreesClockwise % 360) / 180 * Math.PI);

    /// <summary>
    /// Writes into fresh point arrays, so the source paths are left unchanged; maybeIndexMapping is
    /// carried over as the same reference.
    /// </summary>
    private static rasterized_path[] transformPath(rasterized_path[] src, Matrix T)
    {
        var dst = src.map(a => new rasterized_path()
        {
            maybeIndexMapping = a.maybeIndexMapping,
            path = new point[a.path.Length],
            legacyPath = new point[a.legacyPath.Length]
        }).ToArray();
        
        for (int i = 0; i < src.Length; i++)
        {
            var pointsInThisPath = src[i].path.Length;
            for (int j = 0; j < pointsInThisPath; j++)
            {
                // The point is multiplied as a vector by the matrix and then reduced to its 2D
                // part.
                dst[i].path[j] = (point)(src[i].path[j].asVector() * T)._2d;
            }
        }
        for (int i = 0; i < src.Length; i++)
        {
            var pointsInThisPath = src[i].legacyPath.Length;
            for (int j = 0; j < pointsInThisPath; j++)
            {
                dst[i].legacyPath[j] = (point)(src[i].legacyPath[j].asVector() * T)._2d;
            }
        }
        return dst;
    }
}
