namespace jalrofen.drawing
{
    /// <summary>
    /// How the inside of a path that crosses itself is told apart from the outside.
    /// </summary>
    internal enum FillMode
    {
        /// <summary>
        /// Even-odd rule, the default fill mode of both path classes here.
        /// </summary>
        Alternate,
        Winding
    }
}
