// Stand-in for the Android API (Xamarin.Android names): not the platform, only what the app calls.
using Android.Content.Res;
using SkiaSharp;

namespace Android.Graphics;

public class Typeface : Java.Lang.Object
{
    internal readonly SKTypeface SK;

    Typeface(SKTypeface typeface)
    {
        SK = typeface;
    }

    public static Typeface? Create(string? familyName, TypefaceStyle style)
    {
        var skStyle = style switch
        {
            TypefaceStyle.Bold => SKFontStyle.Bold,
            TypefaceStyle.Italic => SKFontStyle.Italic,
            TypefaceStyle.BoldItalic => SKFontStyle.BoldItalic,
            _ => SKFontStyle.Normal,
        };
        return new Typeface(SKTypeface.FromFamilyName(familyName, skStyle) ?? SKTypeface.Default);
    }

    // A font file that Skia cannot read falls back to the default face.
    public static Typeface? CreateFromAsset(AssetManager? mgr, string? path)
    {
        using var stream = mgr!.Open(path!);
        return new Typeface(SKTypeface.FromStream(stream) ?? SKTypeface.Default);
    }
}
