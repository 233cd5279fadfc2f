/*
 * Hosts the beam drawing and an add button, and hands touches and drawing over to a
 * BeamInteractionController taken from the design view controller. wireEvents points the
 * controller's callbacks back at this view for redraws, haptics, numpad input and beam length
 * writes, and unwireEvents swaps them out again. LayoutSubviews places the add button off the
 * beam's centre, rotated by the beam angle, and paint draws the beam. getMinimumSize turns a
 * required layoutWidth and the beam angle into a height.
 */
using System;
using jalrofen.app;
using jalrofen.drawing;
using jalrofen.vectors;
using jalrofen.view;
using ixsavo.view.app;
using ixtaro.strings;
using jalrofen.apps.nls;
using ixtaro.numerics;
using ixsavo.view.beam;
using ixsavo.view.beam.controller;
using ixsavo.view.design.controller;
using ixsavo.view.design.controller.edit;
using jalrofen.utils;
using jalrofen.util.collections;

namespace ixsavo.view.design.editor
{
    class DesignBeamView : APortableView
    {
        RoundButtonUIViewEx addButton;

        /// <summary>
        /// This is read through designViewController on every access, so designViewController must
        /// be set before any method that touches controller runs.
        /// </summary>
        BeamInteractionController controller => designViewController.beamInteractionController;

        /// <summary>
        /// This is optional; when it is null, front-layer invalidation does nothing and the front
        /// layer takes this view's own size.
        /// </summary>
        public APortableView maybeFrontLayerView { get; set; }
        public BeamDesignViewController designViewController { get; set; }
        public bool isMultiColumn { get; set; }
        /// <summary>
        /// This must be set before getMinimumSize is called, because there .Value throws on null.
        /// </summary>
        public double? layoutWidth { get; set; }

        public override void create()
        {
            base.create();

            nativeInit(() =>
            {
                // The native view takes all pan gestures, so dragging on the beam does not scroll
                // a parent view.
                nativeView.captureAllPanning();
            }
            );

            addButton = new RoundButtonUIViewEx { Caption = AppIcons.plus };
            addSubviews(addButton);
        }

        public override void style()
        {
            base.style();

            IconButtonUtils.styleJumboButton(addButton, ShafterPresentation.Current.lightThemeAlpha, ShafterPresentation.Current.darkThemeAlpha, null);
        }

        public override void wireEvents()
        {
            base.wireEvents();

            addButton.Action = (IPortableView _) =>
            {
                designViewController.beamInteractionController.displayAddLoadButtons(true);
            };

            controller.invalidateFrontLayer = () =>
            {
                maybeFrontLayerView?.invalidate();
            };
            controller.invalidateBackLayer = () =>
            {
                invalidate();
            };
            // The controller can ask for the add button and the left/right buttons to be shown or
            // hidden again, using the same logic LayoutSubviews runs.
            controller.invalidateParentControls = setButtonVisibility;
            controller.triggerHapticResponse = () =>
            {
                nativeView.performHapticFeedback(HapticFeedback.soft);
            };
            // The tuple's Item1 and Item2 are passed in swapped order; once editing is done, the
            // numpad mode persists the view model.
            controller.triggerStartOrUpdateNumpadMode = (labelAndBeamCenterLocation) =>
            {
                designViewController.inputFocusController.triggerStartOrTransferNumpadMode(this,
                    labelAndBeamCenterLocation.Item2, labelAndBeamCenterLocation.Item1, controller, () => designViewController.viewModelController.persist());
            };
            controller.onBeamLengthChanged = value =>
            {
                Beam.handleBeamLengthWrite(value, designViewController, null);
            };
        }

        public override void unwireEvents()
        {
            base.unwireEvents();

            addButton.Action = null;

            // Most callbacks are swapped for empty delegates, so calls made after unwiring do
            // nothing; the haptic and beam-length callbacks are set to null instead.
            controller.invalidateFrontLayer = () =>
            {
            };
            controller.invalidateBackLayer = () =>
            {
            };
            controller.invalidateParentControls = () =>
            {
            };
            controller.triggerHapticResponse = null;
            controller.triggerStartOrUpdateNumpadMode = (value) =>
            {
            };
            controller.onBeamLengthChanged = null;
        }

        /// <summary>
        /// Whether a touch is captured depends only on position; velocity is ignored.
        /// </summary>
        public override bool? shouldCaptureTouch(Vector position, Vector velocity)
        {
            return controller.panCapture(position);
        }

        /// <summary>
        /// Every touch phase runs the base handler first and then passes to the controller.
        /// </summary>
        protected override void touchesBegan(touch_args args)
        {
            base.touchesBegan(args);
            controller.touchesBegan(args);
        }

        protected override void touchesMoved(touch_args args)
        {
            base.touchesMoved(args);
            controller.touchesMoved(args);
        }

        protected override void touchesEnded(touch_args args)
        {
            base.touchesEnded(args);
            controller.touchesEnded(args);
        }
        protected override void touchesCancelled(Vector location)
        {
            base.touchesCancelled(location);
            controller.touchesCancelled();
        }

        public override void LayoutSubviews()
        {
            base.LayoutSubviews();

            var bounds = this.frame.OfSameSize();

            // In single-column layout the load buttons start hidden.
            controller.setHideLoadButtonsByDefault(!isMultiColumn);

            // The front layer may cover a larger area than this view, so its size is taken from
            // that view when one is present.
            controller.view.frontLayerScreenSize = ( maybeFrontLayerView?.frame.Dimensions ?? bounds.Dimensions);
            
            // The button sits 3.5 row heights from the centre along the beam's perpendicular. At
            // angle 0 with RowHeight 40, its centre is 140 units above bounds.Center; a rotated
            // beam turns that offset with it.
            var R = Matrix.RotationZ(-controller.view.beamAngleInDefaultUnits);
            var center = bounds.Center;
            var addButtonOffset = 3.5 * Presentation.Current.RowHeight;
            var addButtonCenter = ( Vector.ofValues(0, -addButtonOffset) * R)._2d + center;
            var diameter = Presentation.Current.LargeButtonSize;
            // The frame origin is the button's centre moved back by half the diameter on each
            // axis.
            var addButtonOrigin = addButtonCenter - 0.5*Vector.ofValues(diameter, diameter);
            addButton.frame = new rectangle(addButtonOrigin.X, addButtonOrigin.Y, diameter, diameter);

            setButtonVisibility();
        }

        public override void paint(IGraphics g)
        {
            base.paint(g);

            var bounds = this.frame.OfSameSize();

            // The beam is drawn into a square as wide as the view, centred on the view's centre.
            controller.view.draw(g, new rectangle(0, 0, bounds.Width, bounds.Width), bounds.Center);

            // Only single-column layout draws a separator along the top; it sits half a pen width
            // down so the whole stroke lands inside the bounds.
            if (isMultiColumn)
            {
                return;
            }

            var padding = ShafterPresentation.Current.separatorPadding;
            var pen = ShafterPresentation.Current.separatorPen;
            var y = pen.Width / 2;

            g.DrawLine(pen, padding, y, bounds.Width - padding, y);
        }

        /// <summary>
        /// Draws the controller's front layer onto whatever graphics the caller supplies, separate
        /// from the back layer drawn in paint.
        /// </summary>
        public void drawFrontLayer(IGraphics g)
        {
            controller.view.drawFrontLayer(g);
        }

        public override void onUpdateViewModel()
        {
            base.onUpdateViewModel();

            // A model update just invalidates the controller, and redraws then come through the
            // invalidate callbacks.
            controller.invalidate();
        }

        /// <summary>
        /// A layoutWidth by nine-row box with its corners cut in by one row is rotated by the beam
        /// angle. The result is the height of its bounding box plus one row. At angle 0 with width
        /// 400 and RowHeight 40, the y values run from -180 to 180, so the height is 360 + 40 =
        /// 400.
        /// </summary>
        public override Vector getMinimumSize()
        {
            var layoutWidth = this.layoutWidth.Value;
            var layoutHeight = 9 * Presentation.Current.RowHeight;

            var T = Matrix.RotationZ(controller.view.beamAngleInDefaultUnits);
            var halfWidth = 0.5 * layoutWidth;
            var halfHeight = 0.5 * layoutHeight;

            var rowHeight = Presentation.Current.RowHeight;

            // corners plus deflection container height
            var corners = new Vector[]
            {
                Vector.ofValues(-(halfWidth - rowHeight), -halfHeight),
                Vector.ofValues(-(halfWidth - rowHeight), halfHeight),
                Vector.ofValues((halfWidth - rowHeight), -halfHeight),
                Vector.ofValues((halfWidth - rowHeight), halfHeight),
                Vector.ofValues(-halfWidth, -(halfHeight - rowHeight)),
                Vector.ofValues(-halfWidth, (halfHeight - rowHeight)),
                Vector.ofValues(halfWidth, -(halfHeight - rowHeight)),
                Vector.ofValues(halfWidth, (halfHeight - rowHeight))
            }.map(pt => pt * T).toArray().map(pt => pt.ToPoint()).toArray();

            var wrapper = rectangle.WrapperFor(corners);

            return (Vector)(0d, wrapper.Height + Presentation.Current.RowHeight);
        }

        /// <summary>
        /// The add button follows the controller's displayAddLoadButton flag, and the left/right
        /// buttons are then refreshed by the design view controller.
        /// </summary>
        void setButtonVisibility()
        {
            addButton.hidden = !controller.displayAddLoadButton;
            designViewController.showHideLeftRightButtons();
        }
    }
}
