/*
 * Draws a numpad key as a caption button that carries an optional digit, switches between a normal
 * and a highlighted style, gives a click haptic and accepts dragged touches. It paints its own
 * background as a rounded rectangle in the current style's color.
 */
using jalrofen.config;
using jalrofen.drawing;
using jalrofen.view;
using ixsavo.view.numpad;
using ixtaro.numerics;
using System.Collections.Generic;
using System;
using System.Linq;
using static ixtaro.numerics.ValueWithUnitsExtensions;
using jalrofen.app;

using static jalrofen.drawing.GraphicsExtensions;
using static jalrofen.drawing.ColorExtensions;
using static jalrofen.app.Presentation;
using jalrofen.utils;
namespace ixsavo.view.design.numpad
{
    class NumpadButton : LabelButtonUIViewEx
    {
        public Digit? DigitValue;
        /// <summary>
        /// The tuple's first stylesheet becomes the normal style and its second the highlighted
        /// one; digitValue may be null.
        /// </summary>
        public NumpadButton(string caption, Digit? digitValue, (stylesheet, stylesheet) styles)
        {
            NormalStyle = styles.Item1;
            HighlightedStyle = styles.Item2;

            DigitValue = digitValue;

            Caption = caption;
            hapticStrength = HapticFeedback.click;

            configureForDraggableTouch();
            delayUnhighlight = false;
        }

        protected override void drawBackgroundHandler(IGraphics g)
        {
            var containingRectangle = frame.OfSameSize();

            if (CurrentStyle.BackgroundColor == null)
                return;

            // The radius is capped at half the smaller side, so a 40 by 20 frame with a style
            // radius of 15 gets 10 and draws a pill shape; an unset radius gives square corners.
            var cornerRadius = Math.Min(CurrentStyle.cornerRadius.GetValueOrDefault(),
                                        Math.Min(containingRectangle.Width / 2,
                                                    containingRectangle.Height / 2));
            g.FillRoundedRectangle(CurrentStyle.BackgroundColor.Value.asBrush(), containingRectangle, cornerRadius);
        }
    }
}
