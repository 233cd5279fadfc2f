using System;
using jalrofen.drawing;

namespace ixsavo.view.crosssections.summary
{
    /// <summary>
    /// The part of a view left to draw in while the content below it scrolls up over it: the view's full
    /// rectangle, its bottom raised by the distance scrolled, and the scale of that part to the whole.
    /// </summary>
    class ShrinkableViewController
    {
        private rectangle fullRectangle;
        private double scrolled;

        public void update(rectangle fullRectangle, double scrolled)
        {
            this.fullRectangle = fullRectangle;
            this.scrolled = scrolled;
        }

        public rectangle getRenderRectangle()
        {
            // Scrolling past the height gives 0, and pulling down (negative scroll) cannot grow
            // it. E.g. height 240: scrolled 100 gives 140, 300 gives 0, -50 gives 240.
            return new rectangle(fullRectangle.Left, fullRectangle.Top, fullRectangle.Width, Math.Clamp(fullRectangle.Height - scrolled, 0, fullRectangle.Height));
        }

        public double getScale()
        {
            // E.g. 140 / 240 ≈ 0.58. A zero-height rectangle gives 1 rather than dividing by zero.
            return fullRectangle.Height > 0 ? getRenderRectangle().Height / fullRectangle.Height : 1;
        }
    }
}
