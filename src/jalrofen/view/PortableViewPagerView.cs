using System;

namespace jalrofen.view
{
    /// <summary>Pages that scroll sideways, one screen wide each.</summary>
    internal class PortableViewPagerView : APortableView<INativeViewPagerView>
    {
        public Padding pagerPadding { get; set; }
        /// <summary>
        /// Called on each scroll, with the native pager view as argument.
        /// </summary>
        public Action<IPortableView> scrolled { get; set; }
    }
}
