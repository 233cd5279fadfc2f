/*
 * Tests whether any rasterized outline crosses itself or another outline. Every consecutive point
 * pair becomes a line record tagged with its path index, its own index and the index of the
 * segment before it. All pairs are then compared with intersects, skipping neighbours on the same
 * path that share a vertex. Touching exactly at segment ends does not count, because the parameter
 * checks exclude 0 and 1 by EPSILON.
 */
using System;
using System.Collections.Generic;
using beamer.model.render;
using jalrofen.drawing;
using jalrofen.vectors;

namespace beamer.crosssection;

static class PathMath
{
    const double EPSILON = 1e-14;

    
    public static bool selfIntersects(in rasterized_path[] paths)
    {
        var lines = new List<line>();
        
        int id = 0;
        foreach (var p in paths)
        {
            var path = p.path;
            int n = path.Length;
            // Segment indices run from 0 to n−2, so giving the first segment n−2 as its previous
            // treats the path as a closed loop whose last segment meets its first.
            int prev = n - 2;
            int next = 0;
            for (int i = 0; i < n-1; i++)
            {
                lines.Add(new line()
                {
                    id = next,
                    path = id,
                    previous = prev,
                    a = path[i],
                    b = path[i+1]
                });
                prev = next;
                next++;
            }
            // id is the path index; next restarts at zero for each path, so segment indices are
            // only unique within one path.
            id++;
        }

        var arr = lines.ToArray();
        var len = arr.Length;
        // Checks every unordered pair once, so the cost grows with the square of the total segment
        // count; low raster quality keeps this manageable.
        for (int i = 0; i < len; i++)
        {
            var a = arr[i];
            for (int j = i+1; j < len; j++)
            {
                var b = arr[j];
                // Skip consecutive segments of the same path, they always share a vertex
                if (a.path != b.path || (a.id != b.previous && a.previous != b.id))
                {
                    var A1 = a.a.asVector();
                    var A2 = a.b.asVector();
                    var B1 = b.a.asVector();
                    var B2 = b.b.asVector();
                    
                    if (intersects(in A1, in A2, in B1, in B2))
                    {
                        return true;
                    }
                }
                
            }
        }

        return false;
    }

    struct line
    {
        public int id, path, previous;
        public point a, b;
    }

    
    /// <summary>
    /// Decides whether segment CD lies on the line through AB. If AB has no length, the roles are
    /// swapped. If both have no length, they are collinear only when they are the same point.
    /// Otherwise C and D must each coincide with A or point from A in AB's direction, that is, have
    /// a unit dot product within EPSILON of 1.
    /// </summary>
    static bool colinear(in Vector a, in Vector b, in Vector c, in Vector d)
    {
        Vector ab = b - a;
        Vector cd = d - c;
        Vector ac = c - a;
        Vector ad = d - a;

        if (ab.Magnitude < EPSILON)
        {
            if (cd.Magnitude < EPSILON)
            {
                return ac.Magnitude < EPSILON;
            }
            // Call the function with AB and CD swapped
            return colinear(in c, in d, in a, in b);
        }
        else
        {
            bool onC = ac.Magnitude < EPSILON || Math.Abs((Vector.Dot(ab.Unit, ac.Unit)) - 1) < EPSILON;
            bool onD = ad.Magnitude < EPSILON || Math.Abs((Vector.Dot(ab.Unit, ad.Unit)) - 1) < EPSILON;
            return onC && onD;
        }
    }
    
    /// <summary>
    /// Strict bounds: 0.5 passes, while values at 0 or 1 (shared endpoints) and just inside them by
    /// less than EPSILON fail.
    /// </summary>
    static bool withinRange(double value) => value > EPSILON && value < (1 - EPSILON);

    /// <summary>
    /// For nonparallel segments it intersects the infinite lines using the determinant formula,
    /// then expresses that point as a parameter along each segment. It reports a hit only when both
    /// parameters lie strictly inside (0, 1).
    /// </summary>
    static bool intersects(in Vector a1, in Vector a2, in Vector b1, in Vector b2)
    {
        var denominator = (a1.X - a2.X) * (b1.Y - b2.Y) - (a1.Y - a2.Y) * (b1.X - b2.X);

        var A = a2 - a1;
        var B = b2 - b1;
        var C = b1 - a1;
        // A near-zero determinant means the direction vectors are parallel, so the determinant
        // formula cannot give a point and the collinear cases are handled on their own.
        if (Math.Abs(denominator) < EPSILON)
        {
            // Parallel, find if they are colinear
            if (colinear(in a1, in a2, in b1, in b2))
            {
                //colinear
                var r1 = (b1 - a1) / A;
                var r2 = (b2 - a1) / A;
                if (B.Magnitude < EPSILON)
                {
                    // CD is a point
                    if (A.Magnitude < EPSILON)
                    {
                        // Both AB and CD are points, we must not check the point twice
                        return false;
                    }
                    else
                    {
                        // CD is a point and AB is a line.
                        return withinRange(((b1 - a1) / A).X);
                    }
                }
                else
                {
                    if (A.Magnitude < EPSILON)
                    {
                        // AB is a point and CD is a line.
                        return withinRange(((a1 - b1) / B).X);
                    }
                    else
                    {
                        // Both segments lie on the same line: check whether an endpoint of CD falls inside AB.
                        var r_fixed = Math.Abs(A.X) > Math.Abs(A.Y) ? r1.X : r1.Y;
                        var r_other = Math.Abs(A.X) > Math.Abs(A.Y) ? r2.X : r2.Y;

                        // Overlap is detected only when an endpoint of CD falls strictly inside
                        // AB.
                        return withinRange(r_fixed) || withinRange(r_other);
                    }
                }
            }
            else
            {
                // Parallel but not collinear, no collision ever
                return false;
            }
        }

        var cross1 = (a1.X * a2.Y - a1.Y * a2.X);
        var cross2 = (b1.X * b2.Y - b1.Y * b2.X);
        var px = ((cross1 * (b1.X - b2.X)) - ((a1.X - a2.X) * cross2)) / denominator;
        var py = ((cross1 * (b1.Y - b2.Y)) - ((a1.Y - a2.Y) * cross2)) / denominator;

        var intersectionPoint = Vector.ofValues(px, py);
        // Dividing the offset from each start point by the segment vector gives its parameter
        // along that segment; the larger component is used below for the same stability reason as
        // in the collinear case.
        var r1_normal = (intersectionPoint - a1) / A;
        var r2_normal = (intersectionPoint - b1) / B;

        var r1_retVal = Math.Abs(A.X) > Math.Abs(A.Y) ? r1_normal.X : r1_normal.Y;
        var r2_retVal = Math.Abs(B.X) > Math.Abs(B.Y) ? r2_normal.X : r2_normal.Y;

        return withinRange(r1_retVal) && withinRange(r2_retVal);
    }
}
