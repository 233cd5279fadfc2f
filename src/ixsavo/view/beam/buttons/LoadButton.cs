/*
 * Base for palette buttons. It adds a type string, a pen and two optional callbacks to the button
 * controller's drag handling: onBeginDraggingState fires when a drag starts and its result is
 * stored, and onClick fires with the button's type when the drag ends.
 */
using System;
using jalrofen.drawing;
using jalrofen.vectors;
using ixsavo.view.beam.controller;

namespace ixsavo.view.beam.buttons
{
    internal abstract class LoadButton : ButtonController
    {

        public abstract string loadOrSupportType { get; }
        public Pen pen { get; set; }
        public AbstractLoadOrSupportInteractionController loadController { get; set; }
        public Func<LoadButton, (Vector location, Vector velocity), AbstractLoadOrSupportInteractionController> onBeginDraggingState { get; set; }
        public Action<string> onClick { get; set; }

        public override void beginDraggingState(Vector location, Vector velocity)
        {
            base.beginDraggingState(location, velocity);
            // The callback may be null, and then loadController is reset to null; in
            // AddLoadButtons it returns the controller of the load just created.
            loadController = onBeginDraggingState?.Invoke(this, (location, velocity));
        }

        public override void endDraggingState()
        {
            base.endDraggingState();
            // The click fires on release, after the base class has ended the drag.
            onClick?.Invoke(loadOrSupportType);
        }
    }
}
