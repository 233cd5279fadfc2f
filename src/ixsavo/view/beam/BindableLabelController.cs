using jalrofen.drawing;
using ixsavo.view.beam;
using jalrofen.vectors;
using ixsavo.view.app;
using System;
using System.Threading;
using ixtaro.numerics;
using ixsavo.view.numpad;

namespace ixsavo.view.beam
{
    ///<summary>
    /// abstract class for types that are bound to a label on the application ui.
    /// Stores the value label.
    ///</summary>
    abstract class BindableLabelController : IBindableLabelController, ISelectableController
    {
        public bool isHooked { get; private set; } = false;

        public value_with_units MarkerValue { get; set; }

        public virtual bool enableFlipSignButton { get; set; }

        public virtual bool displayNegativeSign { get; set; }

        ///<summary>
        /// A caption label
        ///</summary>
        public Label Label { get; } = new Label();

        public Action onStoppedEditing { get; set; }

        public void startBlinking()
        {
            // isHooked is set before the early return, so a repeated tap still marks the label as
            // hooked without starting a second timer.
            isHooked = true;
            // start the display cursor
            if (cursorTimer != null)
            {
                //avoid spawning multiple timers if we tap mouse down twice
                return;
            }
            // The callback runs on a thread-pool thread, first at once and then every 700 ms. Each
            // tick flips the cursor and requests a redraw.
            cursorTimer = new Timer((state) =>
            {
                Label.cursorDisplayState = !Label.cursorDisplayState;
                invalidate();
            }, null, 0, 700);
        }




        ///<summary>
        /// stop the cursor flashing
        ///</summary>
        public void onStopEditing()
        {
            Label.cursorDisplayState = false;
            cursorTimer?.Dispose();
            cursorTimer = null;
            // The callback and the redraw fire only on the change from hooked to unhooked. Later
            // calls just clear the cursor and the timer.
            if (isHooked)
            {
                isHooked = false;
                onStoppedEditing?.Invoke();
                invalidate();
            }
        }

        /// <summary>
        /// This is null whenever the cursor is not blinking, and startBlinking relies on that.
        /// </summary>
        Timer cursorTimer;

        /// <summary>
        /// invalidate the draw area
        /// </summary>
        public abstract void invalidate();

        public abstract void writeToModel(double? nullableValue, double nonNullableValue, unit_info units);

        public abstract NumpadState readFromModel();
    }
}
