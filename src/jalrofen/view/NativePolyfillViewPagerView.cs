/*
 * Swaps in a new page set: it unwires and removes dropped pages, marks every new page for refresh
 * and clears the last layout frame before relayout.
 */
using System;
using System.Linq;

namespace jalrofen.view
{
    internal partial class NativePolyfillViewPagerView
    {
        public void setPages(IScrollTabPage[] pages)
        {
            foreach (var old in loadedPages.ToArray())
            {
                if (!pages.Contains(old))
                {
                    PortableViewHelper.unwireEvents(old);
                    scrollView?.removeSubview(old);
                }
            }
            loadedPages.Clear();
            loadedPages.AddRange(pages);
            viewsThatNeedRefresh.UnionWith(pages);
            lastLayoutFrame = null;
            relayout();
            // With 3 pages and currentPage 5 it scrolls to page 2, with no pages to page 0, and a
            // null currentPage counts as 0.
            scrollToPage(Math.Min(currentPage ?? 0, Math.Max(0, pages.Length - 1)), false);
        }
    }
}
