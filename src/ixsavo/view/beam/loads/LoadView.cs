/*
 * Base class for the on-screen view of a beam load or support. It holds the label controllers,
 * selection flags and a pair of view states. Layout writes into nextState, and commitViewState or
 * setReadOnlyProperties copies it into currentState, which rendering reads. setReadOnlyProperties
 * pulls render state, selection and drag status from the bound controllers, so bindToController
 * must run first. Rendering works in touch-rectangle coordinates: renderApplyingTransforms
 * translates to the rectangle's corner and, while dragging, stretches vertically before subclasses
 * draw in renderInTouchRectangle.
 */
using beamer.common.render;
using jalrofen.app;
using jalrofen.config;
using jalrofen.drawing;
using jalrofen.util.collections;
using jalrofen.vectors;
using ixtaro.drawing.structuredtext;
using ixsavo.model.design.loads;
using ixsavo.view.app;
using ixsavo.view.beam.controller;
using System;

namespace ixsavo.view.beam.loads
{
    abstract class LoadView
    {
        internal abstract string Label { get; }
        public BeamView beamView;

        public string loadType { get; set; }
        internal AbstractLoadOrSupportInteractionController controller { get; set; }

        protected BeamObjectLabelController magnitudeLabelController;
        protected BeamObjectLabelController momentLabelController;
        protected BeamObjectLabelController forceLabelController2;
        protected IBeamObjectLabelController angleLabelController;
        protected BeamObjectLabelController forceXResultController;
        protected BeamObjectLabelController forceYResultController;
        protected BeamObjectLabelController momentResultController;
        protected BeamObjectLabelController displacementYResultController;
        protected IBeamObjectLabelController springConstantLabelController;

        public bool isOnBeamCenterline = false;
        public bool isFalling = false;

        public RenderState renderState;
        public bool isSelected;
        public bool isPreselected;

        /// <summary>
        /// Unset controllers are dropped. The position markers are appended last, already sorted by
        /// getPositionMarkers.
        /// </summary>
        public IBeamObjectLabelController[] getAllLabelControllers()
        {
            return new[]{
                magnitudeLabelController,
                momentLabelController,
                forceLabelController2,
                angleLabelController,
                forceXResultController,
                forceYResultController,
                momentResultController,
                springConstantLabelController,
                displacementYResultController,
            }.notNull().concat(getPositionMarkers()).toArray();
        }

        /// <summary>
        /// These stay null unless a label is produced for them; layoutAndStyleMarkers skips entries
        /// without a value.
        /// </summary>
        public results_label? magnitudeLabel;
        public results_label? forceLabel2;
        public results_label? angleLabel;
        
        
        public results_label? forceYResultLabel;
        public results_label? forceXResultLabel;
        public results_label? momentResultLabel;
        public results_label? springConstantLabel;
        public results_label? displacementYResultLabel;
        
        public double beamViewscreenLoadHeight;
        public double beamViewscreenBeamHalfThickness;
        
        public bool isAtLeftEnd;
        public bool isAtRightEnd;
        
        public Vector touchLocationAdjustment;
        public double initialScreenDistanceBetweenOrigins;

        abstract protected void renderInTouchRectangle(IGraphics g, Pen p);

        public BeamObjectLabelController leftPositionLabelController { get; }
        public BeamObjectLabelController rightPositionLabelController { get; }
        /// <summary>
        /// The base property builds a new two-element array on each read, so the in-place sort in
        /// getPositionMarkers does not affect later reads.
        /// </summary>
        protected virtual IBeamObjectLabelController[] PositionMarkers => new[] { leftPositionLabelController, rightPositionLabelController };

        public abstract rectangle renderRectangle { get; }

        public bool isBeingDragged { get; set; }

        public bool isTrimmedOff { get; set; }

        protected virtual Vector screenLoadOriginRecentered => currentState.screenLoadOrigin;
        protected virtual Vector screenLoadOriginRecentered2 => currentState.screenLoadOrigin2;
        
        /// <summary>
        /// These origins are expressed relative to the touch rectangle's top-left, matching the
        /// translation applied in renderApplyingTransforms.
        /// </summary>
        protected Vector screenLoadOriginTransformedForStretchy => screenLoadOriginRecentered - touchRectangle.A;
        protected Vector screenLoadOrigin2TransformedForStretchy => screenLoadOriginRecentered2 - touchRectangle.A;
        
        /// <summary>
        /// The render rectangle is grown by at least the scaled margin, and enough to reach one row
        /// height. For example, a row height of 24, a width of 10 and a padding of 4 give dX =
        /// max(4, 7) = 7.
        /// </summary>
        public rectangle touchRectangle {
            get {
                var screenScale = currentState.screenScale;
                double padding = Presentation.Current.Margin * screenScale;
                var dX = Math.Max(padding, Math.Max(Presentation.Current.RowHeight - renderRectangle.Width, 0) / 2);
                var dY = Math.Max(padding, Math.Max(Presentation.Current.RowHeight - renderRectangle.Height, 0) / 2);
                return renderRectangle.Outset(dX, dY);
            }
        }

        public abstract void layoutTopLabels(IG graphicsFactory, double baseline, LabelLayout stringLineLayout);
        public abstract void layoutBottomLabels(IG graphicsFactory, double baseline, LabelLayout stringLineLayout);
        public LengthLabelLayoutView positionLabelLayoutView { get; } = new LengthLabelLayoutView { pen = new Pen { Color = ShafterPresentation.Current.dimensionLineColor, Width = 1 } };

        /// <summary>
        /// Layout writes nextState, and currentState is what rendering reads. nextState is readonly
        /// and is only ever copied by clone.
        /// </summary>
        public LoadViewState currentState = new LoadViewState();
        public readonly LoadViewState nextState = new LoadViewState();

        public Pen BasePen { get; set; }
        public Vector dragVelocity = Vector.dim2;
        /// <summary>
        /// With no controller, the class is just an underscore.
        /// </summary>
        internal string cssClass => "_" + this.controller?.Model.id;

        /// <summary>
        /// The invalidate callbacks read beamView, which is only assigned in bindToController.
        /// </summary>
        protected LoadView()
        {
            leftPositionLabelController = new BeamObjectLabelController
            {
                MarkerType = MarkerType.Position1,
                onInvalidate = () => beamView.controller.invalidate()
            };

            rightPositionLabelController = new BeamObjectLabelController
            {
                MarkerType = MarkerType.PositionZ,
                onInvalidate = () => beamView.controller.invalidate()
            };
        }

        public virtual void bindToController(AbstractLoadOrSupportInteractionController _controller, BeamView _beamView)
        {
            controller = _controller;
            this.beamView = _beamView;
            leftPositionLabelController.viewModelController = _controller;
            rightPositionLabelController.viewModelController = _controller;
        }

        /// <summary>
        /// The pen depends on placement. A load on the centerline uses the normal pen, or a purple
        /// warn pen when trimmed off. Otherwise it uses a lighter blue pen 1.4 times as wide. All
        /// are scaled by screenScale.
        /// </summary>
        public void render(IGraphics g)
        {
            var normalLoadPen = getPenForCurrentState();
            var screenScale = currentState.screenScale;

            var blue = ShafterPresentation.Current.blue;
            var stretchyPen = new Pen(blue.shifted(0.7), 1.4 * normalLoadPen.Width);
            var purple = ShafterPresentation.Current.warnColor.modulateAlpha(0.8);
            var trimmedOffPen = new Pen(purple, 1.4 * normalLoadPen.Width);
            var magicPen = (isOnBeamCenterline ? (isTrimmedOff ? trimmedOffPen : normalLoadPen) : stretchyPen).Scaled(screenScale).withClasses(new[] {"load", cssClass});
            var stretchyF = currentState.screenTouchDistanceToBeam.stretchyIntensity;
            // While dragging on the centerline with a nonzero stretch, a faint blue copy is drawn
            // before the stretch is applied, followed by the stretched glyph.
            renderApplyingTransforms(g, _g => {
                if (isOnBeamCenterline && (Math.Abs(stretchyF) > 0))
                    renderInTouchRectangle(g, magicPen.WithColor(blue.center.modulateAlpha(0.5)));
            }, _g => renderInTouchRectangle(_g, magicPen));
        }

        /// <summary>
        /// The pre-stretch action runs only while dragging. The vertical stretch is 1 +
        /// 0.5·|intensity|, so an intensity of 0.4 gives 1.2. It scales from the top when the
        /// threshold intensity is non-negative and from the bottom edge otherwise.
        /// </summary>
        internal void renderApplyingTransforms(IGraphics g, Action<IGraphics> preStretch, Action<IGraphics> postStretch) {
            g.StoreTransform();
            g.TranslateTransform(touchRectangle.Left, touchRectangle.Top);
            if (isBeingDragged)
            {
                var stretchyIntensity = currentState.screenTouchDistanceToBeam.stretchyIntensity;
                preStretch(g);
                var scaleAbout = 1 + 0.5 * Math.Abs(stretchyIntensity);
                if (currentState.screenTouchDistanceToBeam.thresholdIntensity >= 0)
                {
                    g.ScaleTransform(1, scaleAbout);
                }
                else
                {
                    // Translating by the height, scaling, then translating back keeps the bottom
                    // edge fixed while the rectangle grows upward.
                    g.TranslateTransform(0, touchRectangle.Height);
                    g.ScaleTransform(1, scaleAbout);
                    g.TranslateTransform(0, -touchRectangle.Height);
                }
            }

            postStretch(g);
            g.ResetTransform();
        }

        /// <summary>
        /// Focused loads use the stylesheet's thicker dragged pen and grayed ones use BasePen at
        /// half alpha, so BasePen must already be set by setReadOnlyProperties.
        /// </summary>
        private Pen getPenForCurrentState()
        {
            switch (renderState)
            {
                case RenderState.focused:
                    return beamView.stylesheet.ThickerDraggedPen;
                case RenderState.normal:
                    return BasePen;
                case RenderState.grayed_out:
                    return BasePen.WithColor(BasePen.Color.modulateAlpha(0.5));
                default:
                    return BasePen;
            }
        }

        public void commitViewState()
        {
            // A clone is stored so later writes to nextState do not change what is being rendered.
            currentState = nextState.Clone();
        }

        /// <summary>
        /// Refreshes the view from the controller and beam view before layout: render state,
        /// selection, heights, label view models and drag status. It then updates currentState
        /// according to whether the load is resting, dragged or falling, and sets the end flags,
        /// tips and base pen.
        /// </summary>
        public virtual void setReadOnlyProperties() {
            var loadView = controller.loadView;
            var beamView = controller.beamView;
            loadView.renderState = beamView.getRenderState(controller);
            loadView.isSelected = beamView.controller?.lastSelected == controller;
            loadView.isPreselected = beamView.controller?.Preselection == controller;
            loadView.beamViewscreenLoadHeight = beamView.screenLoadHeight;
            loadView.beamViewscreenBeamHalfThickness = BeamView.screenBeamHalfThickness;
            LabelViewFactory.createLabelViewModels(controller, loadView);
            controller.loadView.isBeingDragged = beamView.controller?.isDraggingObject(controller) ?? false;

            var isNormal = !controller.loadView.isBeingDragged && !controller.loadView.isFalling;
            var isDragging = controller.loadView.isBeingDragged;

            // A resting load is first placed on the beam by the controller, and then its next
            // state is taken as current.
            if (isNormal)
            {
                controller.setAtScreenLocationOnBeam();
                loadView.currentState = loadView.nextState.Clone();
            }
            else if (isNormal || isDragging)
            {
                loadView.currentState = loadView.nextState.Clone();
                if (loadView.isOnBeamCenterline)
                {
                    // While dragged on the centerline, each origin is moved to the beam centre y
                    // and then distorted by the touch distance to the beam.
                    var l = Vector.ofValues(loadView.currentState.screenLoadOrigin.X, controller.beamView.screenBeamCenter);
                    loadView.currentState.screenLoadOrigin = GridClampHelper.distortPointLocation(beamView, l, loadView.currentState.screenTouchDistanceToBeam);

                    var l2 = Vector.ofValues(loadView.currentState.screenLoadOrigin2.X, controller.beamView.screenBeamCenter);
                    loadView.currentState.screenLoadOrigin2 = GridClampHelper.distortPointLocation(beamView, l2, loadView.currentState.screenTouchDistanceToBeam);
                }
            }
            
            var leftPosition = this.controller.Model.displayReferencePosition.ValueInDefaultUnits;
            // Positions at or below zero count as the left end, and positions at or beyond the
            // beam length count as the right end.
            loadView.isAtLeftEnd = leftPosition <= 0;
            loadView.isAtRightEnd = leftPosition >= beamView.beamLengthInDefaultUnits;

            // Tips start as copies of the origins so later edits to them do not move the origins.
            currentState.screenLoadTip = currentState.screenLoadOrigin.Clone();
            currentState.screenLoadTip2 = currentState.screenLoadOrigin2.Clone();

            // Supports get the support pen and interactive loads the load pen. Non-interactive
            // beam weight gets the load pen at half alpha, and other non-interactive loads get the
            // support-load pen.
            BasePen = (controller.Model is ConstraintModel) ?
                beamView.stylesheet.supportIconPen :
                controller.enableInteraction ?
                    beamView.stylesheet.loadIconPen :
                    (((controller.Model as LoadModelEx)?._isBeamWeight ?? false) ? beamView.stylesheet.loadIconPen.WithColor(beamView.stylesheet.loadIconPen.Color.modulateAlpha(0.5)) : beamView.stylesheet.supportLoadPen);

            if (!controller.enableInteraction)
            {
                // Non-interactive objects have their pen scaled by 0.5.
                BasePen = BasePen.Scaled(0.5);
            }
        }

        public IBeamObjectLabelController[] getPositionMarkers()
        {
            var toReturn = PositionMarkers;

            // The marker array is sorted in place using the distributed view's flip flag; for
            // other views, that flag is null.
            beamView.distributedForceLabelService.sortMarkers(toReturn, (this as DistributedForceView)?.isFlipped);

            return toReturn;
        }
    }
}
