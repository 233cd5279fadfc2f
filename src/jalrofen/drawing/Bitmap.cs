namespace jalrofen.drawing
{
    /// <summary>
    /// Pre-rendered bitmap image with a physical pixel size and a logical scale.
    /// </summary>
    internal class Bitmap : Image
    {
        public int physicalWidth { get; protected set; }
        public int physicalHeight { get; protected set; }

        public double logicalScale { get; protected set; }

        /// <summary>
        /// Sizes are floored, so a 301-pixel-wide bitmap at scale 2 is 150 logical pixels wide;
        /// partial logical pixels are dropped.
        /// </summary>
        public int logicalWidth => (int)(System.Math.Floor(physicalWidth / logicalScale));
        public int logicalHeight => (int)(System.Math.Floor(physicalHeight / logicalScale));

        //Holds the platform's native bitmap object for the rendering back-end.
        public object NativeObject { get; set; }

        public Bitmap(int physicalWidth, int physicalHeight, double logicalScale) : base()
        {
            this.physicalWidth = physicalWidth;
            this.physicalHeight = physicalHeight;
            this.logicalScale = logicalScale;
        }
    }
}
