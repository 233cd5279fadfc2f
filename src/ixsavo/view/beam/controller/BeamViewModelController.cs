/*
 * Rebuilds the beam view's list of load and support controllers from a design model, and feeds
 * solver results into that rebuild. BeamViewResultsController stores the results in a new
 * BeamViewState on the view, then calls constructViewFromModel with either the caller's extra
 * loads or loads taken from the constraint results. constructViewFromModel reuses an existing
 * controller whose model id and load type match, so its view state survives the rebuild, and asks
 * the factory for a new one only when no match exists. blowUpAllLoadsFromView gives every load
 * view a random drag velocity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using jalrofen.util.collections;
using jalrofen.vectors;
using jalrofen.drawing;
using ixsavo.model.design;
using ixsavo.model.design.loads;
using ixsavo.view.beam.loads;
using ixtaro.numerics;
using ixsavo.common.dao;

namespace ixsavo.view.beam.controller {

	internal class BeamViewModelController {

		public BeamView view { get; set; }

		/// <summary>
		/// Takes each load view off the beam centerline and sets its drag velocity, then returns
		/// the view's own controller array rather than a copy.
		/// </summary>
		public AbstractLoadOrSupportInteractionController[] blowUpAllLoadsFromView() {
			var rand = new Random();
			var controllers = view.loadControllers;
			foreach (var c in controllers) {
				c.loadView.isOnBeamCenterline = false;
				// The random vector is recentred by subtracting (0.5, 0) and multiplied by (2,
				// -1); the next line multiplies by (1.2, 1.0) and adds (0, -0.8), which biases
				// every velocity along negative y.
				var dir = ((Vector.ofRandom(rand, 2) - Vector.ofValues(0.5, 0.0)) * Vector.ofValues(2.0, -1.0));
				c.loadView.dragVelocity = Vector.ofValues(1.2, 1.0) * dir + Vector.ofValues(0.0, -0.8);
			}
			return controllers;
		}

		public void constructViewFromModel (IBeamSetupModel model, value_with_units beamLength, value_with_units? beamRotation, LoadModel? [] additionalLoads = null, IThingOnABeam? draggingLoad = null) {
			view.designModel = model;
			view.beamLength = beamLength;
			view.beamAngle = beamRotation;
			// Indexes the current controllers by (model id, view load type); with no controllers
			// yet the lookup is an empty dictionary and every item gets a new controller.
			var maybeExistingViews = view.loadControllers?.map (a => ((a.Model.id, a.loadView.loadType), a)).toDictionary () ?? new Dictionary<(string, string), AbstractLoadOrSupportInteractionController> ();
			// Items owned by the model are tagged true, which later becomes enableInteraction.
			var loads = model.pointLoads.Cast<IThingOnABeam> ().concat (model.distributedLoads).concat (model.supports).map (load => (true, load)).toArray ();
			// Extra loads are tagged false, so their controllers cannot be interacted with; a null
			// array adds nothing.
			var additionalItems = (additionalLoads ?? Array.Empty<LoadModel> ()).map (load => (false, (IThingOnABeam)load)).toArray ();
			// A load being dragged is added as interactive only when no model item has its id, so
			// it keeps a controller while it is outside the model.
			var additionalDraggingItem = draggingLoad != null && !loads.any (a => a.Item2.id == draggingLoad.id) ? new (bool, IThingOnABeam)[] { (true, draggingLoad) } : Array.Empty<(bool, IThingOnABeam)> ();
			view.loadControllers = loads.concat (additionalDraggingItem).concat (additionalItems).map (l => {
				// The lookup uses the model's type, while the keys were built from
				// loadView.loadType, so reuse needs the two to match; on a miss oldController
				// stays null.
				maybeExistingViews.TryGetValue ((l.Item2.id, l.Item2.type), out var oldController);
				var controller = oldController != null ? oldController : LoadControllerFactory.createLoadViewController (view, l.Item2.type);
				controller.Model = l.Item2;
				controller.enableInteraction = l.Item1;
				return controller;
			}).toArray ();
			// The beam weight view gets its model from a shallow copy of the setup made with a
			// zero length value, in the view's user units.
			var beamWeightModel = BeamModelHelper.maybeDistributedBeamWeight (MinimalBeamSetupModelHelper.shallowCopy (model, 0.0.withUnitsOf (MeasurementType.Length)), view.userUnits);
			view.beamWeightViewController.Model = beamWeightModel;
		}

		/// <summary>
		/// Appends the controller into a new view array first, then adds its model to the setup
		/// model.
		/// </summary>
		public void addLoadToViewAndModel (IBeamSetupModel model, AbstractLoadOrSupportInteractionController l) {
			view.loadControllers = view.loadControllers.Concat (new AbstractLoadOrSupportInteractionController[] { l }).toArray ();
			BeamModelController.addLoad (model, l.Model);
		}

	}

	static class BeamViewResultsController {
		public static void transferCalculationResultsToDataModelAndView (
			BeamInteractionController controller,
			Dictionary<string, ixsavo.model.solver.constraint_results> constraintResults, Vector bendingCurve,
			ixsavo.model.solver.results_summary? resultsSummary,
			(
				beamer.model.render.rasterized_path[] polygons,
				(point, point) [] crossSections) ? lowPolygonCrossSection,
			value_with_units? minimumBeamLength,
			LoadModel? [] additionalLoads,
			value_with_units computedBeamLength, value_with_units? computedBeamAngle
			) {

			controller.minimumBeamLength = minimumBeamLength;
			// A dragged load is passed on only while a drag is active; with no selection this is
			// null.
			var draggingLoad = controller.isDragging ? controller.selection?.Model : null;
			apply (controller.view.designModel, controller.view, controller.beamViewModelController, constraintResults, bendingCurve, resultsSummary, lowPolygonCrossSection, additionalLoads, computedBeamLength, computedBeamAngle, draggingLoad);

		}

		public static void apply (
			IBeamSetupModel model,
			BeamView view, BeamViewModelController modelController,
			Dictionary<string, ixsavo.model.solver.constraint_results> constraintResults, Vector bendingCurve,
			ixsavo.model.solver.results_summary? resultsSummary,
			(
				beamer.model.render.rasterized_path[] polygons,
				(point, point) [] crossSections) ? lowPolygonCrossSection,
			LoadModel? [] additionalLoads,
			value_with_units computedBeamLength, value_with_units? computedBeamAngle,
			IThingOnABeam? draggingLoad
			) {

			var state = new BeamViewState {
				maybeBendingCurve = bendingCurve,
				resultsSummary = resultsSummary,
				lowPolygonCrossSection = lowPolygonCrossSection,
				maybeConstraintResults = constraintResults
			};
			// The whole view state is replaced, not merged, so fields absent from these results
			// are cleared.
			view.state = state;
			// Collects the force, x-force and moment loads of each constraint result and drops
			// nulls; this is null when there are no constraint results.
			var illustrativeLoadModelsFromConstraints = state.maybeConstraintResults?.Values.flatMap (a => new LoadModel [] { a.forceResult, a.forceXResult, a.momentResult }).notNull ().toArray ();
			// Non-null additionalLoads take precedence, even when empty, over the loads drawn from
			// constraints.
			modelController.constructViewFromModel (model, computedBeamLength, computedBeamAngle, additionalLoads ?? illustrativeLoadModelsFromConstraints, draggingLoad);
		}
	}
}
