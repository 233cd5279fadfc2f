namespace jalrofen.drawing
{
    /// <summary>
    /// Creates graphics surfaces for the platform.
    /// </summary>
    internal interface IG
    {
        IGraphics CreateScratchGraphics();
        Bitmap LoadFromFile(string path);
        /// <summary>
        /// Font family names for regular text and for bold text.
        /// </summary>
        string FontFamily { get; }
        string FontFamilyBold { get; }
        Bitmap CreateBitmap(int width, int height);
        IGraphics CreateGraphics(Bitmap bitmap);
    }
}
