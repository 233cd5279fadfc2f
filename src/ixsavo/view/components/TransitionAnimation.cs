/*
 * layout sets a panel's end state for a slide transition. Shown means full opacity; hidden means
 * the frame is moved three row heights down, alpha is set to zero, and on platform d the view is
 * also marked hidden. animateIn and animateOut run the caller's layout callback inside a UI
 * animation. On platform d, animateIn also lays the view out right before and right after the
 * animation.
 */
using jalrofen.drawing;
using jalrofen.view;
using System;

using jalrofen.utils;
using jalrofen.app;

namespace ixsavo.view.components
{
    // Used for opening/closing side panels with a "slide into/out-of view" transition
    static class TransitionAnimation
    {
        public static void layout(bool showing, IPortableView view)
        {
            if (showing)
            {
                view.alpha = 1.0;
            }
            else
            {
                var frame = view.frame;
                // The hidden state is the frame moved three row heights lower than the one passed
                // in, combined with zero alpha.
                frame.Top += 3 * Presentation.Current.RowHeight;
                view.frame = frame;
                view.alpha = 0;
                // Only on platform d is the view also marked hidden.
                if (Platform.Current.Device.platform == DevicePlatform.d) view.hidden = true;
            }
        }

        public static void animateIn(IPortableView view, Action layoutCallback)
        {
            // The platform check is made on each call; on other platforms the steps around the
            // animation are empty promises.
            jalrofen.utils.Promise.Nothing
                .then(Platform.Current.Device.platform == DevicePlatform.d ? Promise.Nothing.layoutView(view) : Promise.Nothing)
                .animateUIView(layoutCallback)
                .then(Platform.Current.Device.platform == DevicePlatform.d ? Promise.Nothing.layoutView(view) : Promise.Nothing)
                .execute();
        }

        public static void animateOut(Action? layoutCallback)
        {
            // animateOut takes no view; all of the change comes from the callback, which may be
            // null.
            Promise.Nothing.animateUIView(layoutCallback).execute();
        }
    }
}
