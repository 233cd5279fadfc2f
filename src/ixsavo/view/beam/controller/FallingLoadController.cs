/*
 * Moves a released load view as a particle under gravity. initFall must run after loadController
 * is set: it takes the start position from the view's current origin and the velocity from its
 * drag velocity. On each tick, the callback copies the particle position into the next view state
 * and commits it as the current state. For a distributed load it also moves the second origin,
 * keeping the horizontal span. step bounces the particle off the left and right screen edges with
 * damping and records whether it is still inside an enlarged visible region.
 */
using jalrofen.app;
using jalrofen.drawing;
using jalrofen.system;
using jalrofen.vectors;
using ixsavo.model.design.loads;
using ixsavo.view.beam.loads;

namespace ixsavo.view.beam.controller {
	internal class FallingLoadController : ParticlePhysicsController {
		public AbstractLoadOrSupportInteractionController loadController;
		public bool isWithinVisibleRegion = true;

		/// <summary>
		/// Registers the tick handler as the base physics controller's callback.
		/// </summary>
		public FallingLoadController () { callback = updateLoadControllerOnTick; }

		public void initFall () {
			Position = Conditions.assert.notNull (loadController.loadView.currentState.screenLoadOrigin, "Expected not null", "flc-if-1");
			Velocity = Conditions.assert.notNull (loadController.loadView.dragVelocity, "Expected not null", "flc-if-2");
			Acceleration = Configuration.Current.Gravity;
			loadController.loadView.isFalling = true;
		}

		void updateLoadControllerOnTick (ParticlePhysicsController physicsController) {
			var screenLoadOrigin = physicsController.Position;
			if (loadController is DistributedForceController) {
				// The span is read from the current state before it is replaced, and the second
				// origin takes the particle's y, so the load keeps its width as it falls.
				var  v = ((DistributedForceController)loadController).loadView2.currentState.screenLoadOrigin2.X - loadController.loadView.currentState.screenLoadOrigin.X;
				((DistributedForceController)loadController).loadView2.nextState.screenLoadOrigin2 = physicsController.Position + Vector.ofValues (v, 0);
			}
			loadController.loadView.nextState.screenLoadOrigin = screenLoadOrigin;
			loadController.loadView.currentState = loadController.loadView.nextState.Clone ();
		}

		public override void step (double dT) {
			base.step (dT);

			var beamSize = loadController.beamView.frontLayerScreenSize;

			// For a 400 by 100 front layer the rectangle is (0, -300, 400, 400), inset by -120,
			// that is, by -0.30 times the larger side.
			var vr = new rectangle (0, -3.0 * beamSize.Y, beamSize.X, 4.0 * beamSize.Y).Inset (-0.30f * beamSize.Max);
			// The particle is pushed 1 unit back inside and its x velocity reversed and scaled;
			// with damping 0.5, -200 becomes 100.
			if (Position.X < 0) {
				Position.X = 1;
				Velocity.X *= -Configuration.Current.WallCollisionDamping;
			}
			if (Position.X > beamSize.X) {
				Position.X = beamSize.X - 1;
				Velocity.X *= -Configuration.Current.WallCollisionDamping;
			}
			isWithinVisibleRegion = vr.contains (Position);
		}
	}
}
