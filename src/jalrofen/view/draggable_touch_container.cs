/*
 * Routes touches inside a group view to the first visible subview under the finger that accepts
 * draggable touches, so one drag can pass from subview to subview. `lastInteracted` holds the
 * subview that currently owns the gesture. `replaceLastInteracted` hands ownership over by ending
 * the gesture on the old owner and beginning it on the new one, with the location converted into
 * each subview's own coordinates. When the touch lifts, the subview under the finger is triggered,
 * unless the container is disabled.
 */
using System;
using jalrofen.drawing;
using jalrofen.vectors;
using jalrofen.utils;

namespace jalrofen.view
{
    class PortableDraggableTouchContainer : PortableGroupView
    {
        /// <summary>
        /// Current owner of the gesture, or null; only `replaceLastInteracted` and
        /// `touchesCancelled` change it.
        /// </summary>
        private IPortableView lastInteracted;

        protected override void touchesBegan(touch_args args)
        {
            // If no eligible subview is under the finger, nothing begins and `lastInteracted`
            // keeps its old value.
            this.findTouchedView(args.location, (subview, locationInView) => {
                replaceLastInteracted(subview, args);
            });
        }

        protected override void touchesMoved(touch_args args)
        {
            // Moving onto a new subview gives the old owner a final move, then its end, then the
            // new owner gets a begin and a move; moving off every subview ends the owner and
            // clears it.
            if (!findTouchedView(args.location, (subview, locationInView) => {
                lastInteracted?.TouchesMoved(new touch_args() { location = this.convertPointToView(args.location, lastInteracted), velocity = args.velocity, isMouse = args.isMouse });
                if (replaceLastInteracted(subview, args))
                    subview.TouchesMoved(new touch_args() { location = locationInView, velocity = args.velocity, isMouse = args.isMouse });
            }))
                replaceLastInteracted(null, args);
        }

        public override void TouchesEnded(touch_args args)
        {
            if (!findTouchedView(args.location, (subview, locationInView) => {
                // The owner is ended and cleared before the trigger, so a trigger sees no gesture
                // still in progress.
                replaceLastInteracted(null, args);
                if (subview.ReceivesDraggableTouch && !disabled && subview.isPointInside(locationInView))
                    subview.trigger();
            }))
                replaceLastInteracted(null, args);
        }

        protected override void touchesCancelled(touch_args args)
        {
            findTouchedView(args.location, (subview, locationInView) => {
                if (subview != lastInteracted)
                    subview.TouchesCancelled(new touch_args() { location = locationInView, velocity = args.velocity, isMouse = args.isMouse });
            });
            lastInteracted?.TouchesCancelled(new touch_args() { location = this.convertPointToView(args.location, lastInteracted), velocity = args.velocity, isMouse = args.isMouse });
            lastInteracted = null;
        }

        /// <summary>
        /// Checks subviews in list order and runs `action` only for the first one that is visible,
        /// accepts draggable touches and contains the point; overlapping later subviews are never
        /// reached. Returns false, without calling `action`, when none match.
        /// </summary>
        private bool findTouchedView(Vector location, Action<IPortableView, Vector> action)
        {
            foreach (var subview in subviews)
            {
                var locationInView = convertPointToView(location, subview);
                var isTouched = subview.isPointInside(locationInView);
                if (!subview.isHidden && subview.ReceivesDraggableTouch && isTouched)
                {
                    action(subview, locationInView);
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Returns true only when the owner actually changed; passing the current owner again
        /// raises no events.
        /// </summary>
        private bool replaceLastInteracted(IPortableView newView, touch_args args)
        {
            if (newView != lastInteracted)
            {
                lastInteracted?.TouchesEnded(new touch_args() { location = convertPointToView(args.location, lastInteracted), velocity = args.velocity, isMouse = args.isMouse });
                lastInteracted = newView;
                lastInteracted?.TouchesBegan(new touch_args() { location = convertPointToView(args.location, lastInteracted), velocity = args.velocity, isMouse = args.isMouse });
                return true;
            }
            return false;
        }
    }
}
