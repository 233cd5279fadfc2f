/*
 * A portable view over the native page-dot control, adding no members.
 */
namespace jalrofen.view
{
    internal class PortablePageControl : APortableView<INativePageControl>
    {
    }
}
