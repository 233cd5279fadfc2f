namespace jalrofen.drawing
{
    /// <summary>
    /// The unit of the coordinates of a drawing call.
    /// </summary>
    internal enum GraphicsUnit
    {
        /// <summary>
        /// Pixel is the only unit a drawing call can name.
        /// </summary>
        Pixel
    }
}
