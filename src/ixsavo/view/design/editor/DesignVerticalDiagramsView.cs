/*
 * Shows the beam diagrams turned a quarter turn so they run top to bottom. Unlike the horizontal
 * view, this one builds its own DiagramsInteractionController and DiagramsView in create and
 * attaches a cross-section results hierarchy to that view. designViewController must be set before
 * create, because the controller copies it at that point. Paint sizes the diagrams, then rotates
 * and translates the graphics before layout and drawing. transformTouchCoordinates applies the
 * reverse mapping, so the controller always works in unrotated diagram coordinates, and capture is
 * decided by the controller's panCapture instead of by gesture direction.
 */
using jalrofen.view;
using ixsavo.view.design.plot;
using ixsavo.view.app;
using jalrofen.drawing;
using jalrofen.vectors;
using System;
using jalrofen;
using ixsavo.view.design.ruler;
using jalrofen.app;
using ixsavo.view.beam;
using ixsavo.view.design.controller;

namespace ixsavo.view.design.editor
{
    class DesignVerticalDiagramsView : APortableView, FocusableView
    {
        public CrossSectionDiagramsResultsController crossSectionDiagramsResultsController { get; set; }
        public DiagramsInteractionController controller { get; set; }
        public BeamDesignViewController designViewController { get; set; }

        public override void create()
        {
            base.create();
            nativeInit(nativeView.captureAllPanning);
            captureHitRegionTouchCompletely = false;

            controller = new DiagramsInteractionController
            {
                designViewController = designViewController,
                view = new DiagramsView { stylesheet = BeamViewStyles.editable },
                rulerController = new RulerController { unitSemantic = "dimensions" },
                syncNumpadWithTouchUpdate = () => designViewController.inputFocusController.syncNumpadWithTouchUpdate(),
            };
            // wireUp is called only after every initializer property has been assigned, including
            // the view and ruler controller.
            controller.wireUp();

            // We need to forward various events to this.controller so we can
            // control the view state and layout.
            crossSectionDiagramsResultsController = new CrossSectionDiagramsResultsController();
            // The results hierarchy is built on the controller's view, so the controller must
            // exist before this call.
            crossSectionDiagramsResultsController.constructViewHierarchy(controller.view);

            // Configure the ruler's underscore.
            controller.view.plotsView.rulerPen = new Pen { Color = ShafterPresentation.Current.darkThemeBackground, Width = 0.5 };
        }

        public override void style()
        {
            base.style();
            crossSectionDiagramsResultsController.style();
        }

        public override void wireEvents()
        {
            base.wireEvents();
            controller.invalidateHook = invalidate;
            controller.triggerHapticResponse = () => nativeView.performHapticFeedback(HapticFeedback.soft);
            controller.triggerStartOrUpdateNumpadMode = ((BindableLabelController Title, rectangle SourceRef) pack) => 
                designViewController.inputFocusController.triggerStartOrTransferNumpadMode(null, pack.SourceRef, pack.Title, this, designViewController.viewModelController.persist);
            // Unlike the horizontal view, this uses the vertical ruler recalculation and has no
            // equation range hook.
            controller.calculateRulerValues = designViewController.calculationController.onVerticalRulerDirty;
        }

        public override void unwireEvents()
        {
            base.unwireEvents();
            controller.invalidateHook = () => {};
            controller.triggerHapticResponse = null;
            controller.triggerStartOrUpdateNumpadMode = _ => {};
            // calculateRulerValues is also cleared here, which the horizontal view leaves wired.
            controller.calculateRulerValues = null;
        }

        protected override void touchesBegan(touch_args args)
        {
            base.touchesBegan(args);
            controller.TouchStart(transformTouchCoordinates(args));
        }

        protected override void touchesMoved(touch_args args)
        {
            base.touchesMoved(args);
            controller.TouchMove(transformTouchCoordinates(args));
        }

        protected override void touchesEnded(touch_args args)
        {
            base.touchesEnded(args);
            controller.TouchEnd(transformTouchCoordinates(args));
        }

        protected override void touchesCancelled(touch_args args)
        {
            base.touchesCancelled(args);
            controller.TouchCancel();
        }

        public override bool? shouldCaptureTouch(Vector position, Vector velocity)
        {
            // Precise touches on the hitRegionView get claimed with the knowledge that they are transformed.
            var args = transformTouchCoordinates(new touch_args{ location = position, velocity = velocity });
            // Only the transformed location decides capture; the transformed velocity is computed
            // but not read.
            return controller.panCapture(args.location);
        }

        rectangle targetRectInWorldCoords
        {
            get
            {
                var diagramsFrame = frame.OfSameSize();
                var diagramsView = controller.view;
                // Width and height are swapped: the diagram's length runs along the view's height.
                // For example, a 300×600 frame with requiredHeight 200 gives the rectangle (0, 0,
                // 600, 200).
                return new rectangle(0, 0, diagramsFrame.Height, diagramsView.requiredHeight);
            }
        }

        public override void paint(IGraphics g)
        {
            base.paint(g);

            controller.view.plotsView.DiagramSpacing = Presentation.Current.RowHeight * 0.75;
            // The frame width is passed because, after rotation, the view's width holds the
            // diagrams' height axis.
            controller.view.fitToHeight(this.frame.Width);
            // The diagram height is capped after fitting, so with a RowHeight of 20 no diagram is
            // taller than 40.
            controller.view.plotsView.DiagramHeight = Math.Min(2 * Presentation.Current.RowHeight, controller.view.plotsView.DiagramHeight);

            // Rotate LTF to TTB, and push to the right.
            var targetRect = targetRectInWorldCoords;
            // This centres the rotated band across the width; with a frame width of 300 and a band
            // of 200 the shift is 50.
            g.TranslateTransform(0.5 * (frame.Width - targetRect.Height), 0);
            g.RotateTransform(Math.PI / 2);
            g.TranslateTransform(0, -targetRect.Height);
            // Layout runs inside paint, after spacing and height have been set, so it always uses
            // the current sizes.
            controller.view._layout(targetRect);

            controller.view.draw(g);
        }
        
        public override void onUpdateViewModel()
        {
            base.onUpdateViewModel();
            
            invalidate();
        }

        /// <summary>
        /// The minimum height is fixed at eight rows regardless of content, with no minimum width.
        /// </summary>
        public override Vector getMinimumSize() { return Vector.ofValues(0, 8 * Presentation.Current.RowHeight); }
        public void triggerClearInteractionConditionally(FocusableView excludedView)
        {
            if (this == excludedView)
                return;
            controller.onClearSelectionConditionally();
        }
        
        /// <summary>
        /// Transforms the touch coordinates so that they are posed for drawing to the screen.
        /// </summary>
        /// <param name="args">Arguments for a diagram controller's TouchStart/Move/End/Cancel.</param>
        /// <returns>Transformed touch args.</returns>
        private touch_args transformTouchCoordinates(touch_args args)
        {
            var targetRect = targetRectInWorldCoords;
            // Reverse the transformation above.
            var toProjectingTransform = Matrix.Translation(-targetRect.Height, 0, 0)
                * Matrix.RotationZ(-Math.PI / 2) * Matrix.Translation(0, 0.5 * (this.frame.Width - targetRect.Height), 0);
            // _2d drops the extra component produced by the 3D matrix product. Location and
            // velocity both pass through the same matrix.
            args.location = (args.location * toProjectingTransform)._2d;
            args.velocity = (args.velocity * toProjectingTransform)._2d;
            return args;
        }
    }
}
