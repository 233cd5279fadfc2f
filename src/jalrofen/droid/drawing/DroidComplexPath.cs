/*
 * Forwards path-building calls to an Android.Graphics.Path, multiplying every coordinate and
 * radius by a fixed scale. Arcs given in radians with a direction flag are converted into
 * Android's degree-based start and sweep.
 */
using System;
using jalrofen.drawing;

namespace jalrofen.droid.drawing
{
    class DroidComplexPath : INativeComplexPathAdapter
    {
        private readonly Android.Graphics.Path path;
        private readonly float scale;

        public DroidComplexPath(Android.Graphics.Path path, float scale)
        {
            this.path = path;
            this.scale = scale;
        }

        public void moveTo(double x, double y)
        {
            path.MoveTo((float)x * scale, (float)y * scale);
        }

        public void addArc(double x, double y, double radius, double startAngle, double endAngle, bool clockwise)
        {
            var rect = new Android.Graphics.RectF(
                (float)(x - radius) * scale,
                (float)(y - radius) * scale,
                (float)(x + radius) * scale,
                (float)(y + radius) * scale
            );
            // ArcTo takes degrees: a start of 0 and an end of π/2 become 0 and 90.
            startAngle = startAngle * (180d / Math.PI);
            endAngle = endAngle * (180d / Math.PI);

            // cannot trust Native code to be a standard format.
            var angle = endAngle - startAngle;
            // The sweep is wrapped into [0, 360) and made negative when not clockwise, so 90
            // becomes -270; a zero sweep stays zero.
            if (angle < 0.0)
                angle += 360.0;
            if (!clockwise && angle > 0.0)
                angle -= 360.0;

            path.ArcTo(rect, (float)startAngle, (float)angle);
        }

        public void lineTo(double x, double y)
        {
            path.LineTo((float)x * scale, (float)y * scale);
        }
    }
}
