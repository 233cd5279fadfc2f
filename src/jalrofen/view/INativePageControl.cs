using System;
using jalrofen.drawing;
using jalrofen.vectors;

namespace jalrofen.view
{
    /// <summary>The row of dots that shows which page of a pager is shown.</summary>
    interface INativePageControl : INativeView
    {
        color color { get; set; }
        color currentPageColor { get; set; }
        int currentPage { get; set; }
        /// <summary>
        /// Called when the current page changes through the control.
        /// </summary>
        Action valueChanged { get; set; }
        Vector requiredSize { get; }
    }
}
