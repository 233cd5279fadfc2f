/*
 * Declares a drawing surface with lines, strings, images, rectangles, ellipses, arcs, paths,
 * clipping, shadows and transforms. The methods with bodies reduce to the members without them.
 * They unpack points and rectangles into coordinates, and they align strings by shifting the
 * five-argument DrawString with sizes from MeasureString. An implementer supplies only the members
 * without bodies.
 */
using jalrofen.vectors;

namespace jalrofen.drawing
{
    /// <summary>
    /// A drawing surface.
    /// </summary>
    internal interface IGraphics
    {
        /// <summary>
        /// This point overload and the later point and rectangle overloads only unpack coordinates
        /// into the primitive of the same name.
        /// </summary>
        void DrawLine(Pen pen, point a, point b) => DrawLine(pen, a.X, a.Y, b.X, b.Y);
        void DrawString(string s, Font font, Brush brush, point location) => DrawString(s, font, brush, location.X, location.Y);
        void DrawString(string s, Font font, Brush brush, rectangle layout) => DrawString(s, font, brush, layout.Left, layout.Top, layout.Width, layout.Height);
        /// <summary>
        /// The helpers treat the y of the base DrawString as the bottom of the text, since top
        /// alignment adds the full height. For text measured 12 high with y at 100, this overload
        /// draws at 106, which centres the text on y.
        /// </summary>
        void DrawCenterLeftAlignedString(string s, Font font, Brush brush, double x, double y) => DrawString(s, font, brush, x, y + 0.5 * MeasureString(s, font).Height);
        size MeasureString(string s, Font font);
        int? LogicalWidth { get; set; }
        int? LogicalHeight { get; set; }
        void setLogicalDimensions(double logicalWidth, double logicalHeight, double logicalScale);
        void DrawLine(Pen pen, double x1, double y1, double x2, double y2);
        void DrawString(string text, Font font, Brush fill, double x, double y);
        void DrawString(string text, Font font, Brush brush, double x, double y, double width, double height);
        void DrawImage(Bitmap src, rectangle destination);
        void FillRectangle(Brush fill, double x, double y, double width, double height);
        void FillRectangle(Brush fill, rectangle r) => FillRectangle(fill, r.Left, r.Top, r.Width, r.Height);
        void FillRoundedRectangle(Brush fill, double x, double y, double width, double height, double radius);
        void FillRoundedRectangle(Brush fill, rectangle r, double radius) => FillRoundedRectangle(fill, r.Left, r.Top, r.Width, r.Height, radius);
        void DrawRoundedRectangle(Pen stroke, double x, double y, double width, double height, double radius);
        void DrawRoundedRectangle(Pen stroke, rectangle r, double radius) => DrawRoundedRectangle(stroke, r.Left, r.Top, r.Width, r.Height, radius);
        /// <summary>
        /// Text 40 wide and 10 high at (100, 50) is drawn from (80, 55), so its middle lands on the
        /// given point.
        /// </summary>
        void DrawCenterCenterAlignedString(string s, Font font, Brush brush, double x, double y)
        {
            var size = MeasureString(s, font);
            DrawString(s, font, brush, x - 0.5 * size.Width, y + 0.5 * size.Height);
        }
        void BeginShadow(size offset, double blur, color color);
        void EndShadow();
        void BeginClip(rectangle rect);
        void EndClip();
        /// <summary>
        /// Moving the start left by the measured width puts the right end of the text on x, while y
        /// stays the bottom.
        /// </summary>
        void DrawBottomRightAlignedString(string s, Font font, Brush brush, double x, double y) => DrawString(s, font, brush, x - MeasureString(s, font).Width, y);
        void DrawCenterRightAlignedString(string s, Font font, Brush brush, double x, double y) => DrawString(s, font, brush, x - MeasureString(s, font).Width, y + 0.5 * MeasureString(s, font).Height);
        void DrawArc(Pen pen, double cx, double cy, double radius, double alpha, double arcLen, bool psFlag);
        void DrawEllipse(Pen stroke, double x, double y, double width, double height);
        void DrawEllipse(Pen stroke, rectangle r) => DrawEllipse(stroke, r.Left, r.Top, r.Width, r.Height);
        void FillEllipse(Brush fill, double x, double y, double width, double height);
        void FillEllipse(Brush fill, rectangle r) => FillEllipse(fill, r.Left, r.Top, r.Width, r.Height);
        void DrawLines(Pen pen, point[] path);
        void DrawPath(Pen pen, IGraphicsPath path);
        void FillPath(Brush fill, IGraphicsPath path);
        void FillDrawPath(Brush fill, Pen pen, IGraphicsPath path);
        void Stroke(Pen stroke);
        Matrix getTransform();
        void StoreTransform();
        void ResetTransform();
        void TranslateTransform(double translateX, double translateY);
        void RotateTransform(double clockwiseRadians);
        void ScaleTransform(double scaleX, double scaleY);
        /// <summary>
        /// Adding the full height puts the top of the text on y.
        /// </summary>
        void DrawTopLeftAlignedString(string s, Font font, Brush brush, double x, double y) => DrawString(s, font, brush, x, y + MeasureString(s, font).Height);
        /// <summary>
        /// Shifts left by the width and down by the height, so text 30 wide and 8 high at (200, 20)
        /// is drawn from (170, 28).
        /// </summary>
        void DrawTopRightAlignedString(string s, Font font, Brush brush, double x, double y) 
        {
            var size = MeasureString(s, font);
            DrawString(s, font, brush, x - size.Width, y + size.Height);
        }
    }
}
