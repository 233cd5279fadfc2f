using Android.Graphics;
using jalrofen.app;
using jalrofen.drawing;
using jalrofen.droid.drawing;

namespace jalrofen.core.droid.app;

/// <summary> The graphics factory of the Android platform: bitmaps from the assets and surfaces for measuring text. </summary>
class DroidIndependentGraphicsService : IG
{
    public string FontFamily => "sans-serif";

    public string FontFamilyBold => "sans-serif-medium";

    /// <summary>
    /// A 1 by 1 bitmap is enough for a surface used only to measure.
    /// </summary>
    public IGraphics CreateScratchGraphics()
        => DroidGraphics.create(new Canvas(Android.Graphics.Bitmap.CreateBitmap(1, 1, Android.Graphics.Bitmap.Config.Argb8888)));

    public jalrofen.drawing.Bitmap LoadFromFile(string path) => DroidGraphics.imageFromFile(path);

    // The size is in logical units; the pixels are that many times the screen's scale, as the graphics draw them.
    public jalrofen.drawing.Bitmap CreateBitmap(int width, int height)
    {
        var scale = Platform.Current.Device.DeviceScreenScale;
        // Pixel sizes truncate: 100 units at scale 2.625 give 262 pixels, so the Bitmap takes
        // bmp.Width and bmp.Height.
        var bmp = Android.Graphics.Bitmap.CreateBitmap((int)(width * scale), (int)(height * scale), Android.Graphics.Bitmap.Config.Argb8888);
        return new jalrofen.drawing.Bitmap(bmp.Width, bmp.Height, scale) { NativeObject = bmp };
    }

    public IGraphics CreateGraphics(jalrofen.drawing.Bitmap bitmap)
        => DroidGraphics.create(new Canvas((Android.Graphics.Bitmap)bitmap.NativeObject));
}
