namespace jalrofen.drawing
{
    /// <summary>
    /// A path that a graphics back-end can stroke or fill.
    /// </summary>
    internal interface IGraphicsPath
    {
        FillMode FillMode { get; set; }
        /// <summary>
        /// Appends to what the path already holds.
        /// </summary>
        void AddLines(point[] points);
    }
}
