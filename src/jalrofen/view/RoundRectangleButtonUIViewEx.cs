using System;
using jalrofen.drawing;

namespace jalrofen.view
{
    /// <summary>A button with a caption on a rectangle whose corners are rounded by a fraction of its shorter side.</summary>
    internal class RoundRectangleButtonUIViewEx : LabelButtonUIViewEx
    {
        public double radiusFraction { get; set; } = 0.25;

        protected override void drawBackgroundHandler(IGraphics g)
        {
            var content = renderFrame;
            // With 0.25, a 120x40 frame gets corners of radius 10. A value of 0.5 would make the
            // short ends full semicircles.
            var radius = radiusFraction * Math.Min(content.Width, content.Height);
            if (CurrentStyle.BackgroundColor != null)
                g.FillRoundedRectangle(CurrentStyle.BackgroundColor.Value.asBrush(), content, radius);
            if (CurrentStyle.Border != null)
                g.DrawRoundedRectangle(CurrentStyle.Border, content, radius);
        }
    }
}
