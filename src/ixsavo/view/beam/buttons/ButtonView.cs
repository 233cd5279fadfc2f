/*
 * Lays out a row of load buttons, centered horizontally on the screen and vertically on a given
 * datum, and draws them in order. Subclasses fill Buttons and may set skipIndex. layout must run
 * after Buttons is filled, because the button size depends on how many buttons there are.
 */
using ixtaro.numerics;
using jalrofen.app;
using jalrofen.vectors;
using jalrofen.drawing;
using System;

namespace ixsavo.view.beam.buttons
{
    internal class ButtonView
    {
        public LoadButton[] Buttons = Array.Empty<LoadButton>();
        protected BeamView beamView;
        /// <summary>
        /// Number of empty slots left before the first button. They still count toward the centered
        /// row width, so the buttons shift right by skipIndex slots.
        /// </summary>
        internal int skipIndex;

        /// <summary>
        /// Example: RowHeight 60, frame width 300 and 7 buttons give min(60, 42.86) = 42.86, so the
        /// buttons shrink to fit the frame.
        /// </summary>
        private double ButtonSize => Math.Min(Presentation.Current.RowHeight, beamView.frame.Width / Buttons.Length);
        private double height => Presentation.Current.RowHeight;

        public void layout(double buttonViewCenterDatum)
        {
            var buttonIndex = skipIndex;
            // Example: ScreenSize.X 400, 3 buttons, skipIndex 0 and size 60 give a total of 180
            // and a left edge of 110, so the buttons sit at 110, 170 and 230.
            var totalButtonWidth = (Buttons.Length + skipIndex) * ButtonSize;
            double centerLeftDatum = (0.5) * (beamView.ScreenSize.X - totalButtonWidth);
            foreach (var button in Buttons)
            {
                // The top edge is half a row above the datum, so the row is centered vertically on
                // it.
                button.Location.Y = buttonViewCenterDatum - 0.5 * height;
                button.Location.X = centerLeftDatum + buttonIndex * ButtonSize;
                button.Size.X = ButtonSize;
                button.Size.Y = height;
                button.screenScale = 0.4;
                buttonIndex++;
            }
        }

        public virtual void draw(IGraphics g)
        {
            foreach (var button in Buttons)
                button.Draw(g);
        }
    }
}
