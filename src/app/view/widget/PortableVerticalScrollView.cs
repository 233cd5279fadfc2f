using System;

namespace jalrofen.view
{
    internal class PortableVerticalScrollView : APortableView<INativeScrollView>, PortableScrollView
    {
        public Action<IPortableView> Scrolled { get; set; }
    }
}
