namespace jalrofen.drawing
{
    /// <summary>
    /// A graphics element carrying the style classes used when rendering.
    /// </summary>
    public abstract class Brush
    {
        /// <summary>
        /// Subclasses supply the storage for these style class names.
        /// </summary>
        public abstract string[] classes { get; set; }
    }
}
