// Stand-in for the Android API (Xamarin.Android names): not the platform, only what the app calls.
namespace Android.Graphics;

public enum TypefaceStyle
{
    Normal = 0,
    Bold = 1,
    Italic = 2,
    BoldItalic = 3,
}
