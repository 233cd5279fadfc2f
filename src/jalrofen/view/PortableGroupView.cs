namespace jalrofen.view
{
    /// <summary>A portable view that lays out portable subviews.</summary>
    internal class PortableGroupView : APortableView<IPlainNativeGroupView>
    {
    }
}
