namespace jalrofen.drawing
{
    /// <summary>
    /// Creates graphics surfaces for the platform.
    /// </summary>
    internal interface IG
    {
        IGraphics CreateScratchGraphics();
    }
}
