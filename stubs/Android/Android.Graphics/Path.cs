// Stand-in for the Android API (Xamarin.Android names): not the platform, only what the app calls.
using SkiaSharp;

namespace Android.Graphics;

public class Path : Java.Lang.Object
{
    public enum Direction
    {
        Cw,
        Ccw,
    }

    internal readonly SKPath SK = new();

    public void MoveTo(float x, float y) => SK.MoveTo(x, y);

    public void LineTo(float x, float y) => SK.LineTo(x, y);

    public void ArcTo(RectF oval, float startAngle, float sweepAngle) => SK.ArcTo(oval.ToSK(), startAngle, sweepAngle, false);

    public void AddArc(RectF oval, float startAngle, float sweepAngle) => SK.AddArc(oval.ToSK(), startAngle, sweepAngle);

    public void AddOval(RectF oval, Direction dir) =>
        SK.AddOval(oval.ToSK(), dir == Direction.Cw ? SKPathDirection.Clockwise : SKPathDirection.CounterClockwise);

    public void AddPath(Path src) => SK.AddPath(src.SK);

    public void Reset() => SK.Reset();
}
