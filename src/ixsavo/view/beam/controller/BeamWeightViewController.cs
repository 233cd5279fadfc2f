/*
 * Places the beam's self-weight on screen as a distributed load running from end A to end B of the
 * beam, and never lets the user interact with it: the drag methods do nothing and UpdateDrag
 * reports false. setAtScreenLocationOnBeam writes the next view state directly, with both ends on
 * the beam centre line and an equal unit magnitude at each end. The angle follows the beam, so the
 * load stays perpendicular to it as the beam rotates.
 */
using jalrofen.vectors;
using ixsavo.view.beam.loads;

namespace ixsavo.view.beam.controller {
	internal class BeamWeightViewController : AbstractLoadOrSupportInteractionController {

		public override bool enableInteraction => false;

		/// <summary>
		/// Null whenever the view is not a BeamWeightView.
		/// </summary>
		DistributedForceView loadView2 => loadView as ixsavo.view.beam.loads.BeamWeightView;
		ixsavo.model.design.loads.LoadModelEx ModelAsLoadModelEx => Model as ixsavo.model.design.loads.LoadModelEx;

		public override void beginDraggingState (Vector fingerLocation, Vector velocity) { }

		public override bool UpdateDrag (Vector fingerLocation, Vector velocity) => false;

		public override void endDraggingState () { }

		public override void setAtScreenLocationOnBeam () {
			var distToBeam = new DistanceToBeam ();
			loadView.nextState.screenTouchDistanceToBeam = distToBeam;
			loadView.nextState.screenScale = 1.0;

			loadView.isTrimmedOff = false;
			loadView.isOnBeamCenterline = true;

			// Both ends sit at the beam's centre height, at the x of beam ends A and B, shaped by
			// GridClampHelper using a default DistanceToBeam.
			loadView.nextState.screenLoadOrigin = GridClampHelper.distortPointLocation (beamView, Vector.ofValues (beamView.beamA.X, beamView.screenBeamCenter), distToBeam);
			loadView.nextState.screenLoadOrigin2 = GridClampHelper.distortPointLocation (beamView, Vector.ofValues (beamView.beamB.X, beamView.screenBeamCenter), distToBeam);
			loadView.initialScreenDistanceBetweenOrigins = 0;
			// A fixed magnitude of -1 is split into its sign and an absolute value of 1 for both
			// ends, so the drawn weight has the same height along the beam.
			int magnitude = -1;
			double sign = jalrofen.utils.MathUtils.getSign (magnitude);
			loadView.nextState.screenSign = sign;
			loadView.nextState.screenMagnitudeAbs = System.Math.Abs (magnitude);
			loadView.nextState.screenSign2 = sign;
			loadView.nextState.screenMagnitude2Abs = System.Math.Abs (magnitude);
			// PI/2 minus the beam angle, so the load turns with the beam.
			loadView.nextState.angle = System.Math.PI / 2.0 - beamView.beamAngleInDefaultUnits;
		}

		public override void updatePositionMarkerValues () {
			base.updatePositionMarkerValues ();
			// The middle label shows position2 after the base class sets the other markers.
			loadView2.middlePositionLabelController.MarkerValue = ModelAsLoadModelEx.position2;
		}
	}
}
