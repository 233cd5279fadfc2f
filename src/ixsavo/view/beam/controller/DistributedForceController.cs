/*
 * Drives dragging for a distributed load. beginDraggingState decides whether the finger grabbed
 * the first end, the second end or the middle, and stores the offset from the finger to that
 * point. UpdateDrag sends each finger move through the beam's load view-model controller into the
 * next view state and then into the model, and commits the view state. endDraggingState tells the
 * beam controller the model changed. After each of these steps, isFlipped is refreshed from the
 * label service.
 */
using jalrofen.vectors;
using ixsavo.view.beam.loads;

namespace ixsavo.view.beam.controller {
	internal class DistributedForceController : AbstractLoadOrSupportInteractionController {

		public DistributedForceView loadView2 => loadView as ixsavo.view.beam.loads.DistributedForceView;
		public ixsavo.model.design.loads.LoadModelEx ModelAsLoadModelEx => Model as ixsavo.model.design.loads.LoadModelEx;

		public override void beginDraggingState (Vector fingerLocation, Vector velocity) {
			var vs = loadView2.nextState;
			var rr = loadView2.renderRectangle;
			// Fraction of the render width under the finger; with rr.X = 10, width 100 and finger
			// X = 70 it is 0.6, which falls in the Center band.
			double v1 = (fingerLocation.X - rr.X) / rr.Width;
			// Mirrored when the second origin lies left of the first, so Left always means the end
			// at screenLoadOrigin and Right the end at screenLoadOrigin2, whichever side of the
			// screen they are on.
			if (vs.screenLoadOrigin2.X < vs.screenLoadOrigin.X) {
				v1 = 1.0 - v1;
			}
			if (v1 > 0.7f) {
				loadView2.ClickType = ClickTypes.Right;
			} else if (v1 < 0.3f) {
				loadView2.ClickType = ClickTypes.Left;
			} else {
				loadView2.ClickType = ClickTypes.Center;
			}

			switch (loadView2.ClickType) {
				case ClickTypes.Left: {
					// Keeps the horizontal gap between finger and grabbed point, so the point does
					// not jump under the finger; the vertical component is zero.
					loadView.touchLocationAdjustment = Vector.ofValues (vs.screenLoadOrigin.X - fingerLocation.X, 0.0);
					break;
				}
				case ClickTypes.Center: {
					// For a Center grab the reference point is the midpoint of the two origins.
					loadView.touchLocationAdjustment = Vector.ofValues (0.5 * (vs.screenLoadOrigin.X + vs.screenLoadOrigin2.X) - fingerLocation.X, 0.0);
					break;
				}
				case ClickTypes.Right: {
					loadView.touchLocationAdjustment = Vector.ofValues (vs.screenLoadOrigin2.X - fingerLocation.X, 0.0);
					break;
				}
				default: {
					jalrofen.system.Conditions.assert.thisNeverHappens ();
					break;
				}
			}
			// The span at the start of the drag, as an unsigned distance.
			loadView.initialScreenDistanceBetweenOrigins = System.Math.Abs (vs.screenLoadOrigin.X - vs.screenLoadOrigin2.X);
			loadView.dragVelocity = velocity;
			updateIsFlipped ();
		}

		public override bool UpdateDrag (Vector fingerLocation, Vector velocity) {
			beamView.loadViewModelController.updateDistributedForceViewStateDueToFingerUpdate (loadView2, ModelAsLoadModelEx, beamView, fingerLocation, loadView.touchLocationAdjustment);
			// Whether the new position is valid is returned to the caller, but the view state is
			// committed either way.
			var validPosition = beamView.loadViewModelController.updateModelFromNextViewState (beamView, this, true);
			loadView.dragVelocity = velocity;
			loadView.commitViewState ();
			updateIsFlipped ();
			return validPosition;
		}

		public override void endDraggingState () {
			updateIsFlipped ();
			beamView.controller.modelChanged ();
		}

		void updateIsFlipped () {
			loadView2.isFlipped = beamView.distributedForceLabelService.isFlipped (ModelAsLoadModelEx);
		}

		public override void setAtScreenLocationOnBeam () {
			beamView.loadViewModelController.updateNextViewStateForLoadOnBeam (beamView, loadView2, ModelAsLoadModelEx);
		}

		public void setButtonSpriteAtScreenLocation (Vector location) {
			// The span is taken from the model positions in screen coordinates and kept signed:
			// position2 minus position1.
			loadView.initialScreenDistanceBetweenOrigins = beamView.toScreenCoordinates (ModelAsLoadModelEx.position2.ValueInDefaultUnits) - beamView.toScreenCoordinates (ModelAsLoadModelEx.position1.ValueInDefaultUnits);
			// Positions by the middle, so the next call moves both ends together.
			loadView2.ClickType = ClickTypes.Center;
			beamView.loadViewModelController.updateDistributedForceViewStateDueToFingerUpdate (loadView2, ModelAsLoadModelEx, beamView, location, Vector.dim2);
			loadView.commitViewState ();
		}

		public override void updatePositionMarkerValues () {
			base.updatePositionMarkerValues ();
			loadView2.middlePositionLabelController.MarkerValue = ModelAsLoadModelEx.position2;
		}
	}
}
