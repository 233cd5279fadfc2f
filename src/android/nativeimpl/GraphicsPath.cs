namespace jalrofen.drawing
{
    /// <summary>
    /// A shape outline, built up by its subclasses and replayed on a graphics back-end.
    /// </summary>
    internal abstract class GraphicsPath
    {
    }
}
