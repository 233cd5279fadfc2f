using Android.Graphics;
using jalrofen.drawing;

namespace jalrofen.droid.drawing
{
    /// <summary>
    /// Converts the portable drawing values to Android's.
    /// </summary>
    internal static class DroidDrawingExtensions
    {
        /// <summary>
        /// Android's Color takes red, green, blue, alpha in that order.
        /// </summary>
        public static Color asColor(this color self) => new Color(self.R, self.G, self.B, self.A);

        /// <summary>
        /// RectF takes edges, not a size; the values are not multiplied by the screen scale here.
        /// </summary>
        public static RectF toNative(this rectangle self) => new RectF((float)self.Left, (float)self.Top, (float)self.Right, (float)self.Bottom);
    }
}
