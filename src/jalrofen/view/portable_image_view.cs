/*
 * Draws its bitmap scaled to fit the view, centred in the view's bounds.
 */
using jalrofen.drawing;
using jalrofen.vectors;

namespace jalrofen.view
{
    internal class PortableImageView : APortableView
    {
        public Bitmap image { get; set; }

        public override void paint(IGraphics g)
        {
            base.paint(g);
            var origin = new rectangle(0, 0, this.image.logicalWidth, this.image.logicalHeight);
            var origin2 = this.frame.OfSameSize();
            var frame = renderFrame.OfSameSize();
            // The scale comes from `fitScale` of the render bounds against the image's logical
            // size, and the scaled size is centred, e.g. a 100x50 image at scale 2 becomes 200x100
            // placed at the centre minus (100, 50).
            var scale = frame.fitScale(origin);
            var size = origin.Dimensions * scale;
            var newFrame = rectangle.atLocationWithSize(origin2.Center - 0.5 * size, size);
            g.DrawImage(image, newFrame);
        }
    }
}
