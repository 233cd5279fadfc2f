namespace jalrofen.view
{
    /// <summary>A portable view that its native view holds on to (a recycled list row).</summary>
    interface IPortableStrongReferenceView : IPortableView
    {
    }
}
