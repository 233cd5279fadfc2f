namespace jalrofen.drawing
{
    /// <summary>
    /// Something that can be drawn as a picture.
    /// </summary>
    internal abstract class Image
    {
    }
}
