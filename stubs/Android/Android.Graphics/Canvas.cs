// Stand-in for the Android API (Xamarin.Android names): not the platform, only what the app calls.
using SkiaSharp;

namespace Android.Graphics;

// Draws onto the SKCanvas the host gives it.
public class Canvas : Java.Lang.Object
{
    internal readonly SKCanvas SK;

    internal Canvas(SKCanvas canvas)
    {
        SK = canvas;
    }

    public Canvas(Bitmap bitmap) : this(new SKCanvas(bitmap.SK))
    {
    }

    public int Save() => SK.Save();

    public void Restore() => SK.Restore();

    public bool ClipRect(RectF rect)
    {
        SK.ClipRect(rect.ToSK());
        return !SK.LocalClipBounds.IsEmpty;
    }

    public void Translate(float dx, float dy) => SK.Translate(dx, dy);

    public void Rotate(float degrees) => SK.RotateDegrees(degrees);

    public void Scale(float sx, float sy) => SK.Scale(sx, sy);

    public void Skew(float sx, float sy) => SK.Skew(sx, sy);

    public void DrawArc(RectF oval, float startAngle, float sweepAngle, bool useCenter, Paint paint) =>
        SK.DrawArc(oval.ToSK(), startAngle, sweepAngle, useCenter, paint.SK);

    public void DrawOval(RectF oval, Paint paint) => SK.DrawOval(oval.ToSK(), paint.SK);

    public void DrawLine(float startX, float startY, float stopX, float stopY, Paint paint) =>
        SK.DrawLine(startX, startY, stopX, stopY, paint.SK);

    public void DrawPath(Path path, Paint paint) => SK.DrawPath(path.SK, paint.SK);

    public void DrawRect(RectF rect, Paint paint) => SK.DrawRect(rect.ToSK(), paint.SK);

    public void DrawRoundRect(RectF rect, float rx, float ry, Paint paint) => SK.DrawRoundRect(rect.ToSK(), rx, ry, paint.SK);

    /// <summary>
    /// This stub always draws text left-aligned at x, whereas Android positions the text according
    /// to the paint's text alignment.
    /// </summary>
    public void DrawText(string text, float x, float y, Paint paint) => SK.DrawText(text, x, y, SKTextAlign.Left, paint.Font, paint.SK);

    public void DrawBitmap(Bitmap bitmap, Rect? src, RectF dst, Paint? paint)
    {
        using var image = SKImage.FromBitmap(bitmap.SK);
        var source = src?.ToSK() ?? new SKRect(0, 0, bitmap.Width, bitmap.Height);
        var sampling = paint?.FilterBitmap == true ? new SKSamplingOptions(SKFilterMode.Linear) : SKSamplingOptions.Default;
        SK.DrawImage(image, source, dst.ToSK(), sampling, paint?.SK);
    }
}
