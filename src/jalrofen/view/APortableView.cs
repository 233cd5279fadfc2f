namespace jalrofen.view
{
    /// <summary>A portable view drawn on a plain native view.</summary>
    internal class APortableView : APortableView<IPlainNativeView>
    {
    }
}
