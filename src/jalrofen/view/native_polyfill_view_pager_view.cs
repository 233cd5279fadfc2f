/*
 * Builds a paged horizontal scroller with a page-indicator control on top of a portable scroll
 * view. Each loaded page is placed side by side, one scroll-view width apart. Pages only become
 * scroll-view subviews when the current page or a neighbour needs them, unless
 * `disableLazyLoading` is set. `currentPage` follows the settled page and `targetPage` follows the
 * destination of a programmatic scroll. Scroll events recompute the page, end the transition on
 * arrival, load neighbours and update the indicator, while taps on the indicator scroll the pager.
 * `onCreate` must run before layout or `wireEvents`, because both dereference `scrollView` and
 * `pageControl`.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using jalrofen.util.collections;
using jalrofen.app;
using jalrofen.config;
using jalrofen.drawing;
using jalrofen.utils;
using jalrofen.vectors;

namespace jalrofen.view
{
    internal partial class NativePolyfillViewPagerView : PortablePolyfillView, INativeViewPagerView
    {
        #region Page management
        /// <summary>
        /// Page order here is display order: list index is both the page number and the horizontal
        /// slot.
        /// </summary>
        private readonly List<IScrollTabPage> loadedPages = new List<IScrollTabPage>();
        /// <summary>
        /// Pages freshly added as subviews wait here until they are refreshed and invalidated;
        /// `refreshTabDataIfNeeded` adds and removes them in the same pass.
        /// </summary>
        private readonly HashSet<IPortableView> viewsThatNeedRefresh = new HashSet<IPortableView>(); 

        private int? currentPage = null;
        // The current target of a bouncy scroll transition
        private int? targetPage = null;

        /// <summary>
        /// True from `scrollToPage` until a scroll event finds `currentPage` equal to the target.
        /// </summary>
        public bool isTransitioning => targetPage != null;
        public IScrollTabPage[] LoadedViews => loadedPages.ToArray();
        public int Count => this.loadedPages.Count;
        private int? InstantaneousPage
        {
            get {
                if (Count == 0)
                    return null;
                // Rounds the offset to the nearest page, e.g. width 320, offset 500 gives
                // floor(1.5625 + 0.5) = 2; the clamp keeps overscroll inside 0..Count-1.
                var page = (int)Math.Floor(scrollView.nativeView.contentOffset.X / scrollView.frame.Width + 0.5);
                return page.clamp(0, Count - 1);
            }
        }
        public double FractionScrolled
        {
            get {
                // Scrollable distance: with 3 pages 320 wide it is 640, so offset 320 gives 0.5.
                // With one page it is 0, and the result is 0 instead of a division by zero.
                var fullWidth = scrollView.nativeView.contentSize.X - scrollView.frame.Width;
                return (int)fullWidth != 0 ? scrollView.nativeView.contentOffset.X / fullWidth : 0;
            }
        }
        /// <summary>
        /// Reads as 0 until a page has been set or computed.
        /// </summary>
        public int CurrentPage => currentPage ?? 0;
        #endregion

        public bool disableLazyLoading { get; set; }

        // Cache
        private PortableHorizontalScrollView scrollView;
        private PortablePageControl pageControl;
        private rectangle? lastLayoutFrame;
        private rectangle? lastPageControlFrame;

        #region IView
        public override void onCreate()
        {
            base.onCreate();
            this.addSubviews(this.scrollView = new PortableHorizontalScrollView());
            this.scrollView.nativeInit(() => {
                scrollView.nativeView.showsHorizontalScrollIndicator = false;
                scrollView.nativeView.showsVerticalScrollIndicator = false;
                scrollView.nativeView.pagingEnabled = true;
            });

            this.addSubviews(this.pageControl = new PortablePageControl());
            this.pageControl.nativeInit(() => {
                pageControl.nativeView.color = Presentation.Current.foreground75;
                pageControl.nativeView.currentPageColor = LandaraPalette.LandaraOrange;
            });
        }
        public override void LayoutSubviews()
        {
            var frame = this.frame;
            // The scroll frame is the view's own bounds at the origin, shrunk by the padding of
            // the owning `PortableViewPagerView`.
            rectangle scrollViewFrame = frame.OfSameSize().Inset(((PortableViewPagerView)this.portableView).pagerPadding);
            this.scrollView.frame = scrollViewFrame;
            // Content is exactly Count page widths, so native paging snaps on whole pages.
            this.scrollView.nativeView.contentSize = new Vector(scrollViewFrame.Width * Count, scrollViewFrame.Height);
            int i = 0;
            foreach (var v in this.loadedPages)
            {
                v.frame = new rectangle(i * scrollViewFrame.Width, 0, scrollViewFrame.Width, scrollViewFrame.Height);
                ++i;
            }
            // Page control
            var requiredSize = this.pageControl.nativeView.requiredSize;
            // Centres the indicator horizontally, with its bottom edge one margin above the view's
            // bottom.
            this.pageControl.frame = new rectangle(0.5 * (frame.Width - requiredSize.X), frame.Height - requiredSize.Y - Presentation.Current.Margin, requiredSize.X, requiredSize.Y);

            // No change since last layout? Don't do anything.
            if (lastLayoutFrame != scrollViewFrame || lastPageControlFrame != pageControl.frame)
            {
                if (currentPage != null)
                    scrollToPage(currentPage.Value, false, true);
                lastLayoutFrame = scrollViewFrame;
                lastPageControlFrame = pageControl.frame;
            }
        }

        public override void wireEvents()
        {
            base.wireEvents();
            this.scrollView.Scrolled = (sender) => {
                this.contentScrolledHandler();
                EventUtils.InvokeEvent((this.portableView as PortableViewPagerView)?.scrolled, this);
                // During a transition the indicator shows the destination, not each page passed on
                // the way.
                this.pageControl.nativeView.currentPage = this.targetPage ?? this.CurrentPage;
            };
            foreach (var page in loadedPages)
            {
                PortableViewHelper.wireEvents(page);
            }
            // An indicator tap animates to the chosen page and loads it and its neighbours.
            this.pageControl.nativeView.valueChanged = () => this.scrollToPage(this.pageControl.nativeView.currentPage, true, false);
        }
        public override void unwireEvents()
        {
            base.unwireEvents();
            if (scrollView != null)
                scrollView.Scrolled = null;
            foreach (var view in loadedPages)
            {
                PortableViewHelper.unwireEvents(view);
            }
            if (pageControl?.nativeView != null)
                pageControl.nativeView.valueChanged = null;
        }
        #endregion

        #region Scrolling

        public void scrollToPage(int tabIndex, bool animated)
        {
            scrollToPage(tabIndex, animated, false);
        }

        /// <summary>
        /// Both fields are set before the offset moves so the scroll events that follow treat it as
        /// a transition; `layoutOnly` skips loading pages.
        /// </summary>
        private void scrollToPage(int tabIndex, bool animated, bool layoutOnly)
        {
            targetPage = tabIndex;
            currentPage = tabIndex;
            if (!layoutOnly)
                refreshTabDataIfNeeded(tabIndex);
            setOffsetForContentView(tabIndex, animated);
        }

        private void setOffsetForContentView(int tabIndex, bool animated)
        {
            // E.g. width 320, page 2 gives offset 640.
            var contentXOffset = scrollView.frame.Width * tabIndex;
            this.scrollView.nativeView.SetContentOffset(new Vector(contentXOffset, 0), animated, false);
        }

        #endregion

        #region Data handling

        private void refreshTabDataIfNeeded(int pageNumber)
        {
            // Page numbers past the end load nothing.
            if (pageNumber >= this.loadedPages.Count)
                return;
                
            var oldChildren = scrollView.subviews;
            // Keeps the page and its immediate neighbours, e.g. pages 0 and 1 for page 0; indices
            // outside the list simply match nothing.
            var neededViews = loadedPages.filter((view, i) => 
                // Force create lazy loaded views when disableLazyLoading is set.
                disableLazyLoading
                // Load surrounding tabs as well
                || i >= pageNumber - 1 && i <= pageNumber + 1).toArray();
                
            foreach (var view in neededViews)
            {
                // Pages are only ever added and wired here; none are removed once they are
                // scroll-view subviews.
                if (!oldChildren.Contains(view))
                {
                    this.scrollView.addSubviews(view);
                    viewsThatNeedRefresh.Add(view);
                    view.refreshView();
                    PortableViewHelper.wireEvents(view);
                }
                if (viewsThatNeedRefresh.Contains(view))
                {
                    view.refreshView();
                    view.invalidate();
                    viewsThatNeedRefresh.Remove(view);
                }
            }
        }

        public void markAllContentViewsDirty()
        {
            UIFramework.Current.runOnMainThread(() => {
                // Passes `setPages` a separate array of the current pages rather than the list
                // itself, on the main thread.
                setPages(this.loadedPages.Select(v => v).ToArray());
            });
        }

        #endregion

        private void contentScrolledHandler()
        {
            // The offset is only trusted when the width matches the last layout (compared as
            // truncated integers); before the first layout the fallback -1 never matches, so
            // `currentPage` stays as it was.
            if ((int)this.scrollView.frame.Width == (int)(this.lastLayoutFrame?.Width ?? -1))
                this.currentPage = InstantaneousPage;
            // Reaching the target ends the transition.
            if (currentPage == targetPage)
            {
                targetPage = null;
            }
            if (currentPage != null)
                this.refreshTabDataIfNeeded(currentPage.Value);
        }

        public void disablePageControl()
        {
            this.pageControl.hidden = true;
        }

        public override void destroy()
        {
            // Events are unwired before the pages are destroyed; the null checks in `unwireEvents`
            // let it run after the references below are cleared.
            unwireEvents();
            foreach (var page in loadedPages)
                page.destroy();
            loadedPages.Clear();
            viewsThatNeedRefresh.Clear();
            scrollView = null;
            pageControl = null;
            base.destroy();
        }
    }
}
