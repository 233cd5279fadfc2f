namespace jalrofen.view
{
    /// <summary>A list row: a portable view shown in a recycled native cell.</summary>
    internal class PortableStrongReferenceView<N> : APortableView<N>, IPortableStrongReferenceView where N : class, INativeView
    {
    }

    /// <summary>
    /// Rows default to a native cell view.
    /// </summary>
    internal class PortableStrongReferenceView : PortableStrongReferenceView<INativeCellView>
    {
    }
}
