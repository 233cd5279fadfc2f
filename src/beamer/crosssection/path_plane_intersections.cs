/*
 * Cuts closed point paths with horizontal lines. PathChordExtractor finds, for evenly spaced cut
 * heights, the chords where each cut line passes through the section. PathClipper.trim keeps the
 * part of a path on one side of a horizontal line, inserting the crossing points and recording
 * their x values. getXAxisIntersection does the linear interpolation that both use. The paths are
 * expected to be closed, with the last point repeating the first, because segments are only taken
 * between consecutive points.
 */
using System.Collections.Generic;
using beamer.model.render;
using jalrofen.drawing;
using jalrofen.util.collections;
using static jalrofen.util.collections.SystemCollectionsExtensions;
using static jalrofen.system.Conditions;

namespace beamer.crosssection;

static class PathChordExtractor
{

    /// <summary>
    /// The cut heights are spread evenly inside the bounding box of the first path, leaving out
    /// both of its edges. For example, cuts = 3 with height H places lines at Top + H/4, H/2 and
    /// 3H/4.
    /// </summary>
    public static (point from, point to)[] slice(rasterized_path[] path, int cuts)
    {
        var boundingBox = rectangle.WrapperFor(path[0].path);
        var innerPaths = path
            .map(a => a.path)
            .toArray();
        
        var retVal = new List<(point from, point to)>();
        for (int i = 0; i < cuts; i++)
        {
            var sliceStepSize = boundingBox.Height / (cuts + 1);
            retVal.AddRange(slice(innerPaths, boundingBox.Top + (i+1) * sliceStepSize));
        }

        return retVal.toArray();
    }
    
    /// <summary>
    /// Collects every segment crossing of one horizontal line over all paths. It sorts the
    /// crossings by x and pairs them in order, so each pair is an entry and exit through the
    /// material.
    /// </summary>
    private static (point from, point to)[] slice(point[][] innerPaths, double trimAxis)
    {
        var yIntersects = new List<point>();
        foreach (var path in innerPaths)
        {
            for (int i = 0; i < path.Length - 1; i++)
            {
                var a = path[i];
                var b = path[i + 1];
                // The half-open test (at or above versus below) counts a vertex lying exactly on
                // the line once, not twice, and it also guarantees dy is nonzero for the
                // intersection that follows.
                var crossesTrimAxis = a.Y >= trimAxis != b.Y >= trimAxis;
                if (!crossesTrimAxis) continue;
                var p = PathClipper.getXAxisIntersection(a, b, trimAxis);
                yIntersects.Add(p);
            }
        }

        var sorted = yIntersects
            .sort(a => a.X)
            .toArray();

        var cutSet = new List<(point,point)>();
        for (int i = 0; i < sorted.Length; i += 2)
        {
            cutSet.Add( (sorted[i], sorted[i+1]) );
        }

        return cutSet.toArray();
    }

}

static class PathClipper
{

    /// <summary>
    /// With above = true it keeps the points with Y ≥ trimAxis; otherwise it keeps the points with
    /// Y ≤ trimAxis. A vertex exactly on the axis is kept by both sides. Each crossing segment adds
    /// the interpolated point, so the kept part stays a connected outline along the cut.
    /// </summary>
    public static (point[] path, double[] crossings) trim(
        point[] points,
        double trimAxis,
        bool above)
    {
        var retVal = new List<point>(points.Length);
        var _crossings = new List<double>();
        for (int i = 0; i < points.Length - 1; i++)
        {
            var pointA = points[i];
            var pointB = points[i + 1];

            var thisIsAbove = above ? pointA.Y >= trimAxis : pointA.Y <= trimAxis;
            var otherIsAbove = above ? pointB.Y >= trimAxis : pointB.Y <= trimAxis;
            var crossesTrimAxis = thisIsAbove != otherIsAbove;
            
            if (thisIsAbove)
            {
                retVal.Add(pointA);
            }
            if (crossesTrimAxis)
            {
                var intersectionPoint = getXAxisIntersection(pointA, pointB, trimAxis);
                retVal.Add(intersectionPoint);
                _crossings.Add(intersectionPoint.X);
            }
        }

        // Closes the result by repeating its first point. If nothing lies on the kept side, an
        // empty path comes back.
        if (retVal.Count > 0)
        {
            retVal.Add(retVal[0]);
        }

        return (retVal.toArray(), _crossings.ToArray());
    }

    /// <summary>
    /// Interpolates along segment ab to the height xAxisShift. For example, a = (0,0), b = (4,8)
    /// and a shift of 2 give an x offset of 2·4/8 = 1, so the result is (1, 2).
    /// </summary>
    public static point getXAxisIntersection(point a, point b, double xAxisShift)
    {
        var dx = b.X - a.X;
        var dy = b.Y - a.Y;

        // A horizontal segment has no single crossing with a horizontal line, so dy must not be
        // zero.
        assert.notEquals(0, dy, "Expected {0} and {1} to be different.", "pc-gxai-20");
        
        var fy = (xAxisShift - a.Y) * dx / dy;

        return new point(a.X + fy, xAxisShift);
    }
        
}
