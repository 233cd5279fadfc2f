// Stand-in for the Android API (Xamarin.Android names): not the platform, only what the app calls.
using SkiaSharp;

namespace Android.Graphics;

// An SKPaint for colour and stroke with an SKFont for text.
public class Paint : Java.Lang.Object
{
    public enum Style
    {
        Fill,
        Stroke,
        FillAndStroke,
    }

    public enum Join
    {
        Miter,
        Round,
        Bevel,
    }

    public enum Cap
    {
        Butt,
        Round,
        Square,
    }

    public class FontMetrics : Java.Lang.Object
    {
        public float Ascent { get; set; }
        public float Bottom { get; set; }
        public float Descent { get; set; }
        public float Leading { get; set; }
        public float Top { get; set; }
    }

    internal readonly SKPaint SK = new() { Color = SKColors.Black };
    internal readonly SKFont Font = new() { Size = 12 };

    public bool AntiAlias
    {
        get => SK.IsAntialias;
        set
        {
            SK.IsAntialias = value;
            Font.Edging = value ? SKFontEdging.Antialias : SKFontEdging.Alias;
        }
    }

    public bool Dither { get; set; }

    public bool FilterBitmap { get; set; }

    public Color Color
    {
        get => new((int)(uint)SK.Color);
        set => SK.Color = value.ToSK();
    }

    public float StrokeWidth
    {
        get => SK.StrokeWidth;
        set => SK.StrokeWidth = value;
    }

    public Join StrokeJoin
    {
        get => SK.StrokeJoin switch { SKStrokeJoin.Round => Join.Round, SKStrokeJoin.Bevel => Join.Bevel, _ => Join.Miter };
        set => SK.StrokeJoin = value switch { Join.Round => SKStrokeJoin.Round, Join.Bevel => SKStrokeJoin.Bevel, _ => SKStrokeJoin.Miter };
    }

    public Cap StrokeCap
    {
        get => SK.StrokeCap switch { SKStrokeCap.Round => Cap.Round, SKStrokeCap.Square => Cap.Square, _ => Cap.Butt };
        set => SK.StrokeCap = value switch { Cap.Round => SKStrokeCap.Round, Cap.Square => SKStrokeCap.Square, _ => SKStrokeCap.Butt };
    }

    public float TextSize
    {
        get => Font.Size;
        set => Font.Size = value;
    }

    public void SetStyle(Style style) => SK.Style = style switch
    {
        Style.Stroke => SKPaintStyle.Stroke,
        Style.FillAndStroke => SKPaintStyle.StrokeAndFill,
        _ => SKPaintStyle.Fill,
    };

    public ColorFilter? SetColorFilter(ColorFilter? filter)
    {
        SK.ColorFilter = filter?.SK;
        return filter;
    }

    // Android's blur radius to a Gaussian sigma, as its BlurMaskFilter converts it.
    public void SetShadowLayer(float radius, float dx, float dy, Color shadowColor)
    {
        // A radius of 0 still sets a drop shadow here (sigma 0, offset by dx and dy), while
        // Android removes the shadow layer when the radius is 0.
        var sigma = radius > 0 ? 0.57735f * radius + 0.5f : 0;
        SK.ImageFilter = SKImageFilter.CreateDropShadow(dx, dy, sigma, sigma, shadowColor.ToSK());
    }

    public void ClearShadowLayer() => SK.ImageFilter = null;

    public Typeface? SetTypeface(Typeface? typeface)
    {
        Font.Typeface = typeface?.SK;
        return typeface;
    }

    public float MeasureText(string text) => Font.MeasureText(text, SK);

    public FontMetrics GetFontMetrics()
    {
        Font.GetFontMetrics(out var m);
        return new FontMetrics { Ascent = m.Ascent, Bottom = m.Bottom, Descent = m.Descent, Leading = m.Leading, Top = m.Top };
    }
}
