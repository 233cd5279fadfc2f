using System;
using System.Collections.Generic;
using ixtaro.numerics;
using ixsavo.model.calculation;
using ixsavo.model.design;
using ixsavo.model.design.loads;
using ixsavo.model.limits;
using ixsavo.model.plots;
using ixsavo.model.solver;
using ixsavo.view.client;
using ixsavo.view.design.plot.ruler;
using jalrofen.util.collections;
using jalrofen.system;
using jalrofen.config;
using jalrofen.util;
using jalrofen.app;
using ixsavo.view.app;
using jalrofen.core.config;
using beamer.model.calculation;
using beamer.model.render;
using ixsavo.limitchecks;
using frame.model.integration;

namespace ixsavo.view.design.controller
{
	/**
	 *	@summary Orchestrates the invocation of backend calculations in response
	 *           to changes in the model state. This classes delegates all backend
	 *           communication to ixsavo.view.client.CalculationClient
	 */
	class CalculationController
	{
		/// <summary>
		/// A single queue slot with 50 ms between requests. The first request runs synchronously so
		/// the first diagram is produced without waiting on the queue.
		/// </summary>
		private readonly QueuingCallbackThrottle queue = new QueuingCallbackThrottle ("beam-solver-queue", 1){
			sleepPeriodBetweenRequests = calculationDelayMilliseconds,
			synchronousOnFirst = true // makes running (beam-solver-milestone-00-to-first-diagram) synchronous
		};

		private static int calculationDelayMilliseconds {
			get { return 50; }
		}

		public System.Action<jalrofen.view.IPortableView, full_computation_update> onFullCalculationUpdate;
		public System.Action<horizontal_pointer_results, max_internal_stress_vertical_plots?> onHorizontalRulerUpdate;


		//
		// Dependencies:
		//

		public BeamDesignViewController controller { get; set; }


		//
		// Full Computation
		//




		/**
		 *	@summary Take the current model input and compute the whole shebang.
		 *			 If nothing in the model has changed since last time,
		 *			 do nothing.
		 */
		public void triggerFullComputation (
			jalrofen.view.IPortableView sender = null,
			bool forceImmediate = false,
			bool forceAsync = false
		) {

			// In palette mode the solver is never run. Only the beam cards are refreshed with the
			// current design, and no full update is sent.
			if (!controller.isNotPalette) {
				controller.onBeamCardsUpdate.invoke ((sender, controller.model.design));
				return;
			}

			queue.push (() => {

				full_computation_update result;
				try {
					// The design and cross-section are cloned under the read lock, so the queued
					// solve works on a snapshot that later edits cannot change. The frame is
					// passed as the same reference, not a copy.
					var threadSafeModel = controller.modelReadWrite.read(() => {
						var _0 = JsonUtils.clone<BeamAnalysisFile> (controller.model.design);
						var _1 = JsonUtils.clone (controller.model.maybeCrossSectionModel);
						var _2 = controller.model.frame;
						var _3 = getVerticalPlotsPointOfInterest ();
						return (_0, _1, _2, _3);
					});
					var design = threadSafeModel.Item1;
					var maybeCrossSectionModel = threadSafeModel.Item2;
					var frameModel = threadSafeModel.Item3;
					var point_of_interest = threadSafeModel.Item4;
					result = CalculationClient.runFullComputation (
						design,
						maybeCrossSectionModel,
						frameModel,
						point_of_interest,
						getHorizontalPlotsPointsOfInterest (),
						controller.userUnits
					);
				} catch (Exception e) {
					// Any failure is reported and turned into a result with only fatalError set.
					// The listener is therefore still invoked once per queued run.
					ExceptionReportHelper.report (e, "cc-tfc-55", "silenced-try-catch-exception");
					result = new full_computation_update {
						fullResults = new full_results {
							outputFlags = new solver_output_flags {
								fatalError = true
							}
						}
					};
				}

				onFullCalculationUpdate?.Invoke(sender, result);


			}, forceImmediate, forceAsync);

		}


		public void onHorizontalRulerDirty () {

			// Errors are reported under this tag and not rethrown to the UI caller.
			ExceptionFlow.ui.silence(_onHorizontalRulerDirty, "unexpected error caught", "cc-crvo-51");
		}


		/**
		 *	@summary This is expected to occur when the user position a
		 *			 pointer on the ruler attachec to the horizontal diagrams.
		 *			 When this occurs, we request only the backend to
		 *			 compute the "small" project that has the three
		 *			 diagrams and the pointer info shown on top.
		 *
		 *	@discussion These are all fast calculations
		 */
		private void _onHorizontalRulerDirty () {

			var maybeLastFull = controller.state.full;
			// The horizontal ruler reuses the last full computation, so it needs one that recorded
			// its solver input. Otherwise nothing happens.
			if (!maybeLastFull.HasValue || !maybeLastFull.Value.solverInput.HasValue)
				return;

			var lastFull = maybeLastFull.Value;

			var maybeHorizontalDiagramResults = lastFull.intermediate_stress_result_horizontal;
			var maybeVerticalDiagramResults = lastFull.intermediate_stress_result_vertical;
			var maybeVerticalDiagramMaxResults = lastFull.max_stress_plots_v;
			var frameBeam = lastFull.frameBeam;

			var horizontalPlotsPointsOfInterest = getHorizontalPlotsPointsOfInterest();
			var horizontalRulerInput = lastFull.solverInput.Value;

			var tuple = CalculationClient.computeHorizontalRuler (
				horizontalRulerInput,
				lastFull.equations,
				horizontalPlotsPointsOfInterest,
				maybeHorizontalDiagramResults,
				maybeVerticalDiagramResults,
				frameBeam
			);

			this.onHorizontalRulerUpdate?.Invoke (tuple, maybeVerticalDiagramMaxResults);

			// The vertical ruler reads state.horizontal_ruler_values, so it is recomputed after
			// every horizontal ruler update.
			onVerticalRulerDirty ();
		}





		/**
		 *	@summary This is expected to occur when the user positions a
		 *			 pointer on the ruler attachec to the vertical diagrams.
		 *			 When this occurs, we request only the backend to
		 *			 compute the "small" project that has the two plots (one
		 *			 displaying the accounted-for shape) and the pointer info
		 *			 shown on top.
		 *
		 *	@discussion This is very fast and is also called after every
		 *				horizontal ruler update
		 */
		public void onVerticalRulerDirty () {

			ExceptionFlow.ui.silence (_onVerticalRulerDirty, "unexpected error caught", "cqc-cvr-152");
		}
		private void _onVerticalRulerDirty () {

			// State is read under the lock and the computation then runs outside it.
			var threadSafeModel = controller.modelReadWrite.read (() => {
				var state = controller.state;
				var maybeVerticalDiagramResults = state.horizontal_ruler_values;
				var maybeCrossSectionDistributions = state.full.HasValue ? state.full.Value.crossSection : null;
				var maybeFullInput = state.input;
				return (maybeVerticalDiagramResults, maybeCrossSectionDistributions, maybeFullInput);
			});
			var maybeVerticalDiagramResults = threadSafeModel.Item1;
			var maybeCrossSectionDistributions = threadSafeModel.Item2;
			var maybeFullInput = threadSafeModel.Item3;
			

			// All three inputs are required. If any is missing, no results are propagated.
			if (!maybeVerticalDiagramResults.HasValue || !maybeCrossSectionDistributions.HasValue || !maybeFullInput.HasValue)
				return;

			// flatMap is applied over the optional vertical ruler position, which is absent when
			// there is no vertical ruler.
			var results = getVerticalPlotsPointOfInterest ().flatMap ((pt) => {
				return CalculationClient.computeVerticalRuler (
					maybeVerticalDiagramResults.Value.Item1,
					maybeCrossSectionDistributions.Value,
					pt,
					maybeFullInput.Value
				);	
			});

			controller.propagateVerticalDiagramRulerToResultsPanel.invoke (results);
		}





		//
		// Helper methods
		//


		/**
		 *  @returns The ruler position in default units, and the positions
		 *           of the currently-selected load or support together with
		 *           copies shifted by a tiny amount, to ensure that
		 *           computations on the backend are consistent around support/point loads.
		 */
		private (NumericValue, NumericValue[]) getHorizontalPlotsPointsOfInterest () {

			// Add the ruler position and the currently-selected position, start-of-pointload range and end-of-pointload range.
			var rulerPosition = controller.rulerModel.position.ValueInDefaultUnits;
			// Holds the selected point load or support position, or both ends of a ranged load.
			// The list stays empty when nothing of those kinds is selected.
			var uniqueXValues = new List<double> ();
				var currentlySelectedLoadOrSupport = controller.beamInteractionController.selectedLoadOrSupport;
				if (currentlySelectedLoadOrSupport is LoadModel lm) {
					var currentIntersection = lm.position.ValueInDefaultUnits;
					uniqueXValues.Add (currentIntersection);
				} else if (currentlySelectedLoadOrSupport is LoadModelEx lmex) {
					var currentFirstIntersection = lmex.position1.ValueInDefaultUnits;
					var currentLastIntersection = lmex.position2.ValueInDefaultUnits;
					uniqueXValues.Add (currentFirstIntersection);
					uniqueXValues.Add (currentLastIntersection);
				} else if (currentlySelectedLoadOrSupport is ConstraintModel cm) {
					var currentIntersection = cm.position.ValueInDefaultUnits;
					uniqueXValues.Add (currentIntersection);
				}
			
			// Each x gets a copy scaled by (1 - 1e-14), just short of the original. For example
			// 2.0 gives 2.0 - 2e-14. An x of 0 gives an identical copy.
			var epsilon = 0.00000000000001;
			var uniqueXValuesWithASmallEpsilonApplied = uniqueXValues.map ((value) => {
				return value - epsilon*value;
			}).toArray ();
			// The ruler position is returned separately. The array holds the originals first, then
			// their shifted copies in the same order.
			return (NumericValue.approx (rulerPosition),
					uniqueXValues.concat (uniqueXValuesWithASmallEpsilonApplied).map (NumericValue.approx).toArray ());
		}

		/// <summary>
		/// Null when no vertical ruler exists; otherwise its position in default units.
		/// </summary>
		private NumericValue? getVerticalPlotsPointOfInterest () {
			var maybeVerticalRuler = controller.verticalRulerModel;
			if (maybeVerticalRuler == null)
				return null;
			return maybeVerticalRuler.position.ValueInDefaultUnits.approx ();
		}
	}
}
