/*
 * Draws the background as a circle as wide as the frame's shorter side and centred in it, filled
 * and outlined per the current style.
 */
using System;
using jalrofen.drawing;

namespace jalrofen.view
{
    /// <summary>A round button with a caption (an icon glyph).</summary>
    internal class RoundButtonUIViewEx : LabelButtonUIViewEx
    {
        protected override void drawBackgroundHandler(IGraphics g)
        {
            var content = renderFrame;
            var diameter = Math.Min(content.Width, content.Height);
            // A 100x60 frame gives a 60 circle inset 20 from the left; a radius of half the
            // diameter rounds the square into a circle.
            var circle = new rectangle(content.Left + 0.5 * (content.Width - diameter), content.Top + 0.5 * (content.Height - diameter), diameter, diameter);
            if (CurrentStyle.BackgroundColor != null)
                g.FillRoundedRectangle(CurrentStyle.BackgroundColor.Value.asBrush(), circle, 0.5 * diameter);
            if (CurrentStyle.Border != null)
                g.DrawRoundedRectangle(CurrentStyle.Border, circle, 0.5 * diameter);
        }
    }
}
