/*
 * Horizontal scroll view that exposes a `Scrolled` callback for its owner to set; the pager view
 * assigns it.
 */
using System;
using jalrofen.vectors;
using jalrofen.utils;

namespace jalrofen.view
{
    internal class PortableHorizontalScrollView : APortableView<INativeHorizontalScrollView>, PortableScrollView
    {
        public Action<IPortableView> Scrolled { get; set; }
    }
}
