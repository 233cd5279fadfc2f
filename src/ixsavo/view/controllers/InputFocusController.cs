/*
 * Links the on-screen numpad to input labels. triggerStartOrTransferNumpadMode either enters
 * numpad mode or moves it to a new label, first persisting and unwiring the previous label.
 * clearPortableFocus, and Esc or Enter in handleKeyInput, leave numpad mode. The host supplies the
 * numpad and the callbacks for clearing other views, scrolling, units and relayout. numpad and
 * onGetUnits have to be set before numpad mode starts.
 */
using beamer.model.app;
using jalrofen.system;
using jalrofen.view;
using ixsavo.view.design.numpad;
using System;
using System.Runtime.InteropServices;
using ixsavo.view.beam;
using jalrofen.drawing;
using jalrofen.app;
using jalrofen.utils;
using jalrofen.config;

namespace ixsavo.view.controllers {
    class InputFocusController {
        /// <summary>
        /// The persist action of the label currently wired to the numpad; it runs when focus moves
        /// on or when numpad mode ends.
        /// </summary>
        Action? _currentPersistCallback;
        
        public HookableNumpadView numpad { get; set; }

        public bool isNumpadMode { get; private set; } = false;

        /// <summary>
        /// These callbacks default to no-ops, so calls made before the host assigns them do
        /// nothing.
        /// </summary>
        public Action<FocusableView> requestViewsToClearInteraction = (_) => { };

        public Action<rectangle> scrollFrameIntoView = _ => { };

        public Func<LightweightUserUnitsFacade> onGetUnits { get; set; }

        public Func<number_display_formatting> onGetNotation { get; set; }

        public Action updateNumpadLayout = () => { };

        public void triggerStartOrTransferNumpadMode(
            APortableView? viewWithinScrollview,
            rectangle? rectWithinView,
            BindableLabelController controller,
            FocusableView excludedView,
            Action? onPersist
        ) {
            // Do not trigger exit if already exited
            if (isNumpadMode) {
                // On a transfer, other views are asked to drop their interaction except the newly
                // focused one. Then the previous label's edits are persisted before the new label
                // is wired.
                requestViewsToClearInteraction(excludedView);
                this.numpad.unwireSelectionFromNumpad();
                _currentPersistCallback?.Invoke();
            }

            if (viewWithinScrollview != null) {
                this.scrollToView(viewWithinScrollview, rectWithinView);
            }

            isNumpadMode = true;

            _currentPersistCallback = onPersist;
            // onGetUnits is called without a null check.
            this.wireUpSelectionToNumpadCallback(controller, onGetUnits());
        }

        public void syncNumpadWithTouchUpdate() {
            this.numpad?.valuesWereChangedThroughTouchHandler();
        }

        public void clearPortableFocus(FocusableView? sender = null)
        {
            // Does nothing outside numpad mode, so clearing focus twice does not persist twice.
            if (!isNumpadMode)
            {
                return;
            }

            _unhook();
    
        }

        void _unhook()
        {
            // Order: the mode flag goes off, the numpad is unwired, the previous value is
            // persisted, and then the host updates the layout.
            isNumpadMode = false;
            this.numpad.unwireSelectionFromNumpad();
            _currentPersistCallback?.Invoke();
            updateNumpadLayout();
        }

        /// <summary>
        /// rectWithinView is relative to the view: its origin is shifted by the view's frame origin
        /// and its own size is kept. With null, the whole view frame is used. E.g. a frame at
        /// (0,300) sized 320x80 with a rect at (10,20) sized 50x30 gives (10,320) sized 50x30.
        /// </summary>
        public void scrollToView(IPortableView? viewWithinScrollview, rectangle? rectWithinView) {
            var j = viewWithinScrollview.frame;
            var rect = rectangle.atLocationWithSize(
                j.A + (rectWithinView ?? rectangle.emptyAtOrigin).A,
                (rectWithinView ?? j).Dimensions
            );
            this.scrollFrameIntoView(rect);
        }

        void wireUpSelectionToNumpadCallback(BindableLabelController controller, LightweightUserUnitsFacade units)
        {
            this.numpad.wireUpSelectionToNumpad(controller, units);
            // On platform d the numpad is laid out before updateNumpadLayout runs; on other
            // platforms only the callback runs.
            var currentControl = (Platform.Current.Device.platform == DevicePlatform.d) 
                ? Promise.Nothing.layoutView(this.numpad)
                : Promise.Nothing;
            currentControl
                .then(updateNumpadLayout)
                .execute();
        }

        public bool handleKeyInput(string? s, jalrofen.view.SpecialKey? code)
        {
            if (!isNumpadMode)
            {
                return false;
            }
            // Esc and Enter both end numpad mode and are consumed. Other keys go to the numpad,
            // whose result says whether the key was handled.
            if (code is { } specialKey) {
                if (specialKey == jalrofen.view.SpecialKey.esc || specialKey == jalrofen.view.SpecialKey.enter) {
                    _unhook();
                    return true;
                }
            }
            return numpad.handleKeyInput(s, code);
        }
    }
}
