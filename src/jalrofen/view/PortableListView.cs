/*
 * Holds the delegates that make and update rows, headers and footers, and passes row sources and
 * row scrolls to the native list through nativeInit.
 */
using System;

namespace jalrofen.view
{
    /// <summary>A list of rows grouped under category headers; the rows are portable views made by the generators.</summary>
    internal class PortableListView<CATEGORY, T> : APortableView<INativeListView<CATEGORY, T>>
    {
        public Func<PortableListView<CATEGORY, T>, T, IPortableStrongReferenceView> CreateCell { get; set; }
        public Func<IPortableStrongReferenceView, T, int, bool> UpdateCell { get; set; }
        /// <summary>
        /// By default each category gets a new, empty row view as its header and as its footer.
        /// </summary>
        public Func<CATEGORY, IPortableStrongReferenceView> HeaderGenerator { get; set; } = _ => new PortableStrongReferenceView();
        public Func<CATEGORY, IPortableStrongReferenceView> FooterGenerator { get; set; } = _ => new PortableStrongReferenceView();
        public Action<PortableCellView, T> onRowClicked { get; set; }
        public Action<IPortableView> UserInteracted { get; set; }
        public ContextAction[] contextHandlers { get; set; }
        public Action<string, T> handleContextAction { get; set; }

        public void setSource((CATEGORY category, string key, T data)[] rows, bool resetScroll = false) => nativeInit(() =>
        {
            // Each row carries its category and a key, and scrollToRow names a row by that key.
            nativeView.source = rows;
            nativeView.ReloadData();
            // The scroll to the top comes only after the reload, and only when resetScroll is set.
            if (resetScroll) nativeView.scrollToTop();
        });

        public void scrollToRow(string key, bool animated) => nativeInit(() => nativeView.scrollToRow(key, animated));
    }
}
