// Stand-in for the Android API (Xamarin.Android names): not the platform, only what the app calls.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Util;
using Android.Views;

namespace Android.Widget;

// Text in lines wrapped to the width, 16 sp, with a 12 dp padding.
public class TextView : View
{
    internal readonly Paint TextPaint = new() { AntiAlias = true, Color = new Color(0x20, 0x20, 0x20) };
    string text = "";

    public TextView(Context? context) : this(context, null)
    {
    }

    public TextView(Context? context, IAttributeSet? attrs) : base(context, attrs)
    {
        TextPaint.TextSize = 16 * Host.Density;
    }

    public event EventHandler<TextChangedEventArgs>? TextChanged;

    public string? Text
    {
        get => text;
        set
        {
            var before = text.Length;
            text = value ?? "";
            // Always reports the whole text as changed from position 0, even for Append. Android
            // reports only the changed span, so an append starts at the old length.
            TextChanged?.Invoke(this, new TextChangedEventArgs(text, 0, before, text.Length));
            RequestLayout();
        }
    }

    public void Append(string? more) => Text = text + more;

    float Padding => 12 * Host.Density;

    float LineHeight
    {
        get
        {
            var m = TextPaint.GetFontMetrics();
            return m.Descent - m.Ascent + m.Leading;
        }
    }

    protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
    {
        var width = MeasureSpec.GetMode(widthMeasureSpec) == MeasureSpecMode.Unspecified
            ? (int)MathF.Ceiling(TextPaint.MeasureText(text) + 2 * Padding)
            : MeasureSpec.GetSize(widthMeasureSpec);
        var lines = Lines(width - 2 * Padding).Count;
        SetMeasuredDimension(width, GetDefaultSize((int)MathF.Ceiling(lines * LineHeight + 2 * Padding), heightMeasureSpec));
    }

    protected override void OnDraw(Canvas canvas)
    {
        var y = Padding - TextPaint.GetFontMetrics().Ascent;
        foreach (var line in Lines(Width - 2 * Padding))
        {
            canvas.DrawText(line, Padding, y, TextPaint);
            y += LineHeight;
        }
    }

    List<string> Lines(float width)
    {
        var lines = new List<string>();
        foreach (var paragraph in text.Split('\n'))
        {
            var line = "";
            foreach (var word in paragraph.Split(' '))
            {
                var candidate = line.Length == 0 ? word : line + " " + word;
                // A word wider than the width stays unbroken on its own line, where Android's
                // layout splits it.
                if (line.Length > 0 && TextPaint.MeasureText(candidate) > width)
                {
                    lines.Add(line);
                    line = word;
                }
                else
                {
                    line = candidate;
                }
            }
            lines.Add(line);
        }
        return lines;
    }
}
