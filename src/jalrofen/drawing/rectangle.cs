using jalrofen.vectors;

namespace jalrofen.drawing
{
    /// <summary>
    /// An axis-aligned rectangle: its top-left corner and its size (y grows downwards).
    /// </summary>
    internal struct rectangle
    {
        public double Left;
        public double Top;
        public double Width;
        public double Height;

        public rectangle(double x, double y, double width, double height)
        {
            Left = x;
            Top = y;
            Width = width;
            Height = height;
        }

        public double Right => Left + Width;
        public double Bottom => Top + Height;

        public static rectangle atLocationWithSize(Vector origin, Vector size) => new rectangle(origin.X, origin.Y, size.X, size.Y);

        public rectangle Clone() => new rectangle(Left, Top, Width, Height);

        public static rectangle emptyAtOrigin => new rectangle(0, 0, 0, 0);

        public double X => Left;
        public double Y => Top;
        public Vector A => new Vector(Left, Top);
        public Vector Dimensions => new Vector(Width, Height);
        public Vector Center => new Vector(Left + 0.5 * Width, Top + 0.5 * Height);

        /// The rectangle of the same size at the origin.
        public rectangle OfSameSize() => new rectangle(0, 0, Width, Height);

        public rectangle Inset(double inset) => new rectangle(Left + inset, Top + inset, Width - 2 * inset, Height - 2 * inset);

        public rectangle Inset(jalrofen.view.Padding padding) => new rectangle(Left + padding.left, Top + padding.top, Width - padding.Horizontal, Height - padding.Vertical);

        /// <summary>
        /// Edges are inclusive: a point exactly on Right or Bottom counts as inside.
        /// </summary>
        public bool contains(Vector p) => p.X >= Left && p.X <= Right && p.Y >= Top && p.Y <= Bottom;

        /// The scale that fits the other rectangle inside this one, keeping its aspect.
        public double fitScale(rectangle other) => System.Math.Min(Width / other.Width, Height / other.Height);

        /// <summary>
        /// Exact double comparison. NaN never equals NaN, so a Nil2dSpace rectangle is not equal to
        /// itself.
        /// </summary>
        public static bool operator ==(rectangle a, rectangle b) => a.Left == b.Left && a.Top == b.Top && a.Width == b.Width && a.Height == b.Height;
        public static bool operator !=(rectangle a, rectangle b) => !(a == b);
        public override bool Equals(object obj) => obj is rectangle r && r == this;
        public override int GetHashCode() => System.HashCode.Combine(Left, Top, Width, Height);

        /// The square around a centre, the radius away on each side.
        public static rectangle around(Vector center, double radius) => new rectangle(center.X - radius, center.Y - radius, 2 * radius, 2 * radius);

        /// <summary> The smallest rectangle holding every point. </summary>
        public static rectangle WrapperFor(point[] points)
        {
            // The edges start inverted so the first point sets all four. With no points they stay
            // that way, and the width becomes MinValue − MaxValue, which is −infinity.
            double left = double.MaxValue, top = double.MaxValue, right = double.MinValue, bottom = double.MinValue;
            foreach (var p in points)
            {
                left = System.Math.Min(left, p.X);
                top = System.Math.Min(top, p.Y);
                right = System.Math.Max(right, p.X);
                bottom = System.Math.Max(bottom, p.Y);
            }
            return new rectangle(left, top, right - left, bottom - top);
        }

        /// <summary> The smallest rectangle holding every point given. </summary>
        public static rectangle WrapperFor(point a, point b, point c) => WrapperFor(new[] { a, b, c });

        /// <summary> The corner opposite A (right, bottom). </summary>
        public Vector B => new Vector(Right, Bottom);

        /// <summary> The rectangle from corner a to corner b, in that order (see orderComponents). </summary>
        public static rectangle ofPoints(point a, point b) => new rectangle(a.X, a.Y, b.X - a.X, b.Y - a.Y);

        /// <summary> Makes the width and height positive, keeping the same area. </summary>
        public void orderComponents()
        {
            // Left 10 with Width −4 becomes Left 6 with Width 4.
            if (Width < 0) { Left += Width; Width = -Width; }
            if (Height < 0) { Top += Height; Height = -Height; }
        }

        /// <summary> A rectangle holding no point yet: expandToContainPoint makes it the point's. </summary>
        public static rectangle Nil2dSpace => new rectangle(double.NaN, double.NaN, 0, 0);

        /// <summary>
        /// Grows to cover the point; a point already inside changes nothing.
        /// </summary>
        public void expandToContainPoint(Vector p)
        {
            if (double.IsNaN(Left) || double.IsNaN(Top)) { this = new rectangle(p.X, p.Y, 0, 0); return; }
            var left = System.Math.Min(Left, p.X);
            var top = System.Math.Min(Top, p.Y);
            var right = System.Math.Max(Right, p.X);
            var bottom = System.Math.Max(Bottom, p.Y);
            this = new rectangle(left, top, right - left, bottom - top);
        }

        public rectangle Outset(double outset) => Inset(-outset);

        public rectangle Shifted(Vector offset) => new rectangle(Left + offset.X, Top + offset.Y, Width, Height);

        public rectangle Outset(double dx, double dy) => Inset(-dx, -dy);

        /// <summary>
        /// Each side moves, so the width shrinks by 2·dx: 100 wide inset by 10 gives 80. Negative
        /// values grow the rectangle.
        /// </summary>
        public rectangle Inset(double dx, double dy) => new rectangle(Left + dx, Top + dy, Width - 2 * dx, Height - 2 * dy);

        /// <summary>
        /// Strict comparisons, so rectangles that only share an edge don't overlap.
        /// </summary>
        public bool Overlaps(rectangle other) => Left < other.Right && other.Left < Right && Top < other.Bottom && other.Top < Bottom;

        /// <summary> The rectangle grown about its center to at least the given size (a touch target). </summary>
        public static rectangle getRectWithLowerBound(rectangle r, double minWidth, double minHeight)
        {
            // A 10×10 rectangle with minimum 44×44 becomes 44×44 around the same centre; a side
            // already larger is kept.
            var w = System.Math.Max(r.Width, minWidth);
            var h = System.Math.Max(r.Height, minHeight);
            return new rectangle(r.Center.X - 0.5 * w, r.Center.Y - 0.5 * h, w, h);
        }

        /// <summary> The rectangle of the given size centred on the point. </summary>
        public static rectangle atCenterWithSize(Vector center, Vector size) => new rectangle(center.X - 0.5 * size.X, center.Y - 0.5 * size.Y, size.X, size.Y);

        /// <summary> The rectangle grown by padding.X on the left and right and padding.Y on the top and bottom. </summary>
        public rectangle Outset(Vector padding) => Outset(padding.X, padding.Y);

        /// <summary> The same rectangle with each value rounded to a whole pixel, so text lands on the pixel grid. </summary>
        public rectangle roundedValues() => new rectangle(System.Math.Round(Left), System.Math.Round(Top), System.Math.Round(Width), System.Math.Round(Height));
    }
}
