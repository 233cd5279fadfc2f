/*
 * Hosts a diagrams view whose layout, drawing and touch handling are delegated to a
 * DiagramsInteractionController assigned from outside; create reads controller.view, so the
 * controller must be set before create runs. wireEvents points the controller's callbacks for
 * invalidation, haptics, numpad entry, equation range updates and horizontal ruler recalculation
 * back at this view and its design view controller. Touches pass to the controller unchanged, and
 * capture is decided only by gesture direction, so vertical scrolling reaches the parent.
 */
using System;
using jalrofen.view;
using ixsavo.view.design.plot;
using jalrofen.vectors;
using jalrofen.drawing;
using ixsavo.view.beam;
using ixsavo.view.app;
using jalrofen.app;
using jalrofen;
using ixsavo.view.design.controller;

namespace ixsavo.view.design.editor
{
    class DesignDiagramsView : APortableView, FocusableView
    {
        public DiagramsInteractionController controller {get;set;}
        public bool isMultiColumn {get;set;}
        public bool drawSeparator {get;set;}

        public override void create()
        {
            base.create();
            nativeInit(nativeView.captureAllPanning);
            captureHitRegionTouchCompletely = false;

            // Configure the ruler's underscore.
            controller.view.plotsView.rulerPen = new Pen { Color = ShafterPresentation.Current.selectedColor, Width = 1.5 };
        }

        public override void wireEvents()
        {
            base.wireEvents();
            controller.invalidateHook = invalidate;
            controller.triggerHapticResponse = () => nativeView.performHapticFeedback(HapticFeedback.soft);
            // The numpad is started with a null source rectangle, so pack.SourceRef goes unused
            // here, while the vertical view passes it through.
            controller.triggerStartOrUpdateNumpadMode = ((BindableLabelController Title, rectangle SourceRef) pack) => 
                controller.designViewController.inputFocusController.triggerStartOrTransferNumpadMode(null, null, pack.Title, this, this.controller.designViewController.viewModelController.persist);
            controller.onUpdateEquationRange = () => controller.designViewController.equationsSelectedRangeController.updateCurrentPageAndRangesFromRulerPosition();
            controller.calculateRulerValues = controller.designViewController.calculationController.onHorizontalRulerDirty;
        }

        public override void unwireEvents()
        {
            base.unwireEvents();
            // Only three hooks are reset: invalidateHook and the numpad trigger get empty actions
            // and the haptic hook becomes null, while onUpdateEquationRange and
            // calculateRulerValues keep their wired values.
            controller.invalidateHook = () => {};
            controller.triggerHapticResponse = null;
            controller.triggerStartOrUpdateNumpadMode = _ => {};
        }

        protected override void touchesBegan(touch_args args)
        {
            base.touchesBegan(args);
            controller.TouchStart(args);
        }

        protected override void touchesMoved(touch_args args)
        {
            base.touchesMoved(args);
            controller.TouchMove(args);
        }

        protected override void touchesEnded(touch_args args)
        {
            base.touchesEnded(args);
            controller.TouchEnd(args);
        }

        protected override void touchesCancelled(touch_args args)
        {
            base.touchesCancelled(args);
            controller.TouchCancel();
        }

        /// <summary>
        /// The comparison is strict, so a velocity of (6, 5) is captured, but (5, 5) or (5, -5) is
        /// not.
        /// </summary>
        public override bool? shouldCaptureTouch(Vector position, Vector velocity)
        {
            // Horizontal touches trigger an interaction for this view. Vertical touches get ignored so as to
            // let the parent view scroll.
            return Math.Abs(velocity.X) > Math.Abs(velocity.Y);
        }

        public override void LayoutSubviews()
        {
            base.LayoutSubviews();

            rectangle targetRect = renderFrame;
            // The controller's view is laid out to renderFrame on every layout pass, so its
            // geometry follows this view's size.
            controller.view._layout(targetRect);
        }

        public override void paint(IGraphics g)
        {
            base.paint(g);

            controller.view.draw(g);

            // draw the separator which goes between DesignDiagramView and EquationCalculatorView in multi-column layouts.
            double separatorPadding = isMultiColumn ? 0 : ShafterPresentation.Current.separatorPadding;
            Pen separatorPen = ShafterPresentation.Current.separatorPen;
            // Only the width of this rectangle is used, to stop the line separatorPadding short of
            // the right edge.
            rectangle size = frame.OfSameSize();
            // Half the pen width keeps the stroke inside the top edge; a 1-point pen draws at y =
            // 0.5.
            double offset = 0.5 * separatorPen.Width;    
            if (drawSeparator)
            {
                g.DrawLine(separatorPen, separatorPadding, offset, size.Width - separatorPadding, offset);
            }
        }
        
        public override void onUpdateViewModel()
        {
            base.onUpdateViewModel();
            
            invalidate();
        }

        public override Vector getMinimumSize()
        {
            DiagramsView diagramsView = controller.view;

            // Calculate minimum height needed.
            Vector fullMinimumSize;
            // The minimum height is the ruler row, the plots' required height, the bottom ruler
            // allowance and the vertical padding added together; a width of 0 asks for no minimum
            // width.
            double diagramMinimumHeight = diagramsView.rulerView.rowHeight + diagramsView.plotsView.requiredHeight + diagramsView.bottomRulerAllowance + this.padding.Vertical;
            fullMinimumSize = Vector.ofValues(0.0, diagramMinimumHeight); // Width = 0, Height = calculated

            return fullMinimumSize;
        }
        /// <summary> Triggers clearing selection for `this` unless given `excludedView` is ` this`. </summary>
        public void triggerClearInteractionConditionally(FocusableView excludedView)
        {
            // This is a reference comparison, so only this exact instance skips clearing.
            if (this == excludedView)
                return;
            controller.onClearSelectionConditionally();
        }
    }
}
