namespace jalrofen.drawing
{
    /// <summary>
    /// Holds the platform's graphics factory.
    /// </summary>
    internal static class IGInstance
    {
        /// <summary>
        /// Null until a platform assigns its factory; every read depends on that.
        /// </summary>
        public static IG current { get; set; }
    }
}
