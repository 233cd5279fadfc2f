/*
 * Draws a context-action button for a list view: after the base background, its image is scaled by
 * a fit factor computed from the frame and centered, using the image's logical size rather than
 * its pixel size.
 */
using jalrofen.drawing;
using jalrofen.vectors;
using jalrofen.view;

namespace jalrofen.shafter.droid.view
{
    internal class ListViewContextButton : PortableButton
    {
        public Bitmap image { get; set; }
        public ContextAction contextAction { get; set; }

        protected override void drawBackgroundHandler(IGraphics g)
        {
            base.drawBackgroundHandler(g);

            var sz_bmp = new rectangle(0, 0, image.logicalWidth, image.logicalHeight);
            var frameOrigin = this.frame.OfSameSize();

            // compute scale of image wrt square frame
            var sc = frameOrigin.fitScale(sz_bmp);

            // compute size of rescaled image
            var orig_Size = Vector.ofValues(sc * sz_bmp.Width,sc*sz_bmp.Height);

            // compute origin of image
            var orig = rectangle.atLocationWithSize(frameOrigin.Center - 0.5 * orig_Size, orig_Size);

            // The origin is the center minus half the scaled size; e.g. center (20, 20) and size
            // (40, 20) give the top-left (0, 10).
            g.DrawImage(image, orig);
        }
    }
}
