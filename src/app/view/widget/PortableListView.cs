using System;

namespace jalrofen.view
{
    /// <summary>A list of rows grouped under category headers; the rows are portable views made by the generators.</summary>
    internal class PortableListView<CATEGORY, T> : APortableView<INativeListView<CATEGORY, T>>
    {
        public Func<PortableListView<CATEGORY, T>, T, IPortableStrongReferenceView> CreateCell { get; set; }
        public Func<IPortableStrongReferenceView, T, int, bool> UpdateCell { get; set; }
        public Func<CATEGORY, IPortableStrongReferenceView> HeaderGenerator { get; set; }
        public Func<CATEGORY, IPortableStrongReferenceView> FooterGenerator { get; set; }
        public Action<PortableCellView, T> onRowClicked { get; set; }
        public Action<IPortableView> UserInteracted { get; set; }
    }
}
