/*
 * Header bar that holds a single auto-shrinking label, centred vertically.
 */
using jalrofen.app;
using jalrofen.utils;

namespace jalrofen.view
{
    /// <summary>Standard header bar</summary>
    internal class PlainHeader : PortableStrongReferenceView
    {
        public PortableLabelView TextLabel = new PortableLabelView() {
            AdjustsFontSizeToFitWidth = true
        };

        public override void create()
        {
            base.create();
            this.addSubviews(this.TextLabel);
        }

        public override void LayoutSubviews()
        {
            base.LayoutSubviews();
            var frame = this.renderFrame;
            var twoSideSpacing = Presentation.Current.MarginHalf;
            // The label is half a row tall, inset by half a margin on each side, e.g. frame
            // 320x60, row 44, half margin 8 gives (8, 19, 304, 22).
            var titleViewHeight = 0.5 * Presentation.Current.RowHeight;
            TextLabel.frame = new drawing.rectangle(
                twoSideSpacing,
                0.5 * (frame.Height - titleViewHeight),
                frame.Width - 2.0 * twoSideSpacing,
                titleViewHeight);
        }
    }
}
