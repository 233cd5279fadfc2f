using System;
using jalrofen.vectors;

namespace jalrofen.view
{
    /// <summary>
    /// A portable view on a native scroll view. contentSize can be set before creation, since the
    /// write is queued.
    /// </summary>
    internal class PortableVerticalScrollView : APortableView<INativeScrollView>, PortableScrollView
    {
        public Action<IPortableView> Scrolled { get; set; }

        /// <summary> The size of the content laid out in the view, which scrolls when it is taller than the frame. </summary>
        public Vector contentSize
        {
            get => nativeView?.contentSize ?? Vector.dim2;
            set => nativeInit(() => nativeView.contentSize = value);
        }

        /// <summary> Whether the content is kept in view above the on-screen keyboard while it shows. </summary>
        public bool adjustForKeyboard { get; set; }
    }
}
