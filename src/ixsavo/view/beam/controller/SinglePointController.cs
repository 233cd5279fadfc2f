/*
 * Drags a single-point load or support along the beam by delegating to the beam view's load
 * view-model controller. A finger move first updates the load view's next view state, then writes
 * that state to the model, then commits the view state.
 */
using jalrofen.system;
using jalrofen.vectors;
using ixsavo.model.design;
using ixsavo.model.design.loads;

namespace ixsavo.view.beam.controller
{
    class SinglePointController : AbstractLoadOrSupportInteractionController
    {
        public override bool UpdateDrag(Vector fingerLocation, Vector velocity)
        {
            beamView.loadViewModelController.updateNextViewStateDueToFingerUpdate(fingerLocation, loadView.touchLocationAdjustment, loadView, (SinglePointThingOnABeam)Model, beamView);
            // The result of the model update is what UpdateDrag returns.
            var updated = beamView.loadViewModelController.updateModelFromNextViewState(beamView, this, true);
            loadView.dragVelocity = velocity;
            loadView.commitViewState();
            return updated;
        }

        public override void setAtScreenLocationOnBeam() {
            // Places the load view from the model's position on the beam, without a finger
            // location.
            beamView.loadViewModelController.updateNextViewStateForLoadOnBeam(loadView, (SinglePointThingOnABeam)Model, beamView);
        }

        public void setButtonSpriteAtScreenLocation(Vector location)
        {
            // Passes Vector.dim2 in place of the load view's touch adjustment and skips the model
            // update, so only the view moves.
            beamView.loadViewModelController.updateNextViewStateDueToFingerUpdate(location, Vector.dim2, loadView, (SinglePointThingOnABeam)Model, beamView);
            loadView.commitViewState();
        }
    }
}
