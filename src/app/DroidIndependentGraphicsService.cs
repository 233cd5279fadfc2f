using Android.Graphics;
using jalrofen.drawing;
using jalrofen.droid.drawing;

namespace jalrofen.core.droid.app;

/// <summary> The graphics factory of the Android platform: bitmaps from the assets and surfaces for measuring text. </summary>
class DroidIndependentGraphicsService : IG
{
    public string FontFamily => "sans-serif";

    public string FontFamilyBold => "sans-serif-medium";

    public IGraphics CreateScratchGraphics()
        => DroidGraphics.create(new Canvas(Android.Graphics.Bitmap.CreateBitmap(1, 1, Android.Graphics.Bitmap.Config.Argb8888)));

    public jalrofen.drawing.Bitmap LoadFromFile(string path) => DroidGraphics.imageFromFile(path);
}
