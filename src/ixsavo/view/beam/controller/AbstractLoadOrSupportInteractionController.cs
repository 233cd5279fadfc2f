/*
 * Base controller that pairs one load or support model with its LoadView on a beam. It supplies
 * touch hit regions, a distance used to choose among nearby loads, and the finger offset captured
 * when a drag starts. When a drag ends it fires the beam controller's modelChanged, and when a
 * label value is edited it fires modelChanging. Each instance creates its own
 * FallingLoadController, which keeps a reference back to this controller.
 */
using jalrofen.drawing;
using jalrofen.vectors;
using ixtaro.numerics;
using ixsavo.model.design.loads;
using ixsavo.view.beam.loads;
using System;
using System.Linq;
using ixsavo.view.numpad;

namespace ixsavo.view.beam.controller
{
    internal abstract class AbstractLoadOrSupportInteractionController : LoadOrSupportInteractionController, ITouchableController, ISelectableController
    {
        public BeamView beamView;
        public bool IsSelected => loadView.isSelected;
        public IThingOnABeam Model { get; set; }
        public LoadView loadView;

        public readonly FallingLoadController PhysicsController;

        public ixtaro.numerics.value_with_units beamLength => beamView.beamLength.Value;

        /// <summary>
        /// The left label shows the model's own displayReferencePosition, while the right label
        /// shows the full beam length converted into the model's rightSideDisplayUnits.
        /// </summary>
        public virtual void updatePositionMarkerValues()
        {
            loadView.leftPositionLabelController.MarkerValue = Model.displayReferencePosition;
            loadView.rightPositionLabelController.MarkerValue = beamView.beamLength.Value.ConvertUnits(Model.rightSideDisplayUnits);
        }
        public abstract void setAtScreenLocationOnBeam();

        public abstract bool UpdateDrag(Vector location, Vector velocity);
        public virtual bool enableInteraction { get; set; } = true;

        protected AbstractLoadOrSupportInteractionController()
        {
            this.PhysicsController = new FallingLoadController { loadController = this };
        }

        public void setReadOnlyViewProperties()
        {
            loadView.setReadOnlyProperties();
        }

        public void Draw(IGraphics g)
        {
            loadView.render(g);
        }

        public virtual void beginDraggingState(Vector fingerLocation, Vector velocity)
        {
            // Only the horizontal offset is kept. Example: the load origin X is 200 and the finger
            // is at 215, so the adjustment is (-15, 0).
            loadView.touchLocationAdjustment = Vector.ofValues(loadView.nextState.screenLoadOrigin.X - fingerLocation.X, 0);
            loadView.dragVelocity = velocity;
        }

        public virtual void endDraggingState()
        {
            beamView.controller.modelChanged.Invoke();
        }

        /// <summary>
        /// A load gets no touch region when interaction is disabled or when it is off the beam
        /// centerline; otherwise its single touch rectangle is returned.
        /// </summary>
        public rectangle[] getPrimaryHitRegions()
        {
            if (!enableInteraction)
                return Array.Empty<rectangle>();
            if (!loadView.isOnBeamCenterline)
                return Array.Empty<rectangle>();
            return [loadView.touchRectangle];
        }

        /// <summary>
        /// Horizontal distance only. A distributed load is measured to its nearer end and doubled.
        /// Example: ends at 100 and 300 with a touch at 120 give 40, so a point load centered at
        /// 130, scoring 10, is preferred.
        /// </summary>
        public double getDistanceToPoint(Vector location)
        {
            if (this is DistributedForceController)
            {
                var dist1 = Math.Abs(location.X - loadView.renderRectangle.A.X);
                var dist2 = Math.Abs(location.X - loadView.renderRectangle.B.X);
                return 2 * Math.Min(dist1, dist2);
            }

            return Math.Abs(location.X - loadView.renderRectangle.Center.X);
        }

        /// <summary>
        /// Label edits fire modelChanging; only endDraggingState fires modelChanged.
        /// </summary>
        public void onLabelValueChange()
        {
            beamView.controller.modelChanging.Invoke();
        }

        public bool isOnBeam()
        {
            return loadView.isOnBeamCenterline;
        }
    }
}
