/*
 * Coordinates the beam design screen around one shared DesignViewModel and calculation state. The
 * constructor builds the sub-controllers, gives each a back-reference to this controller, and
 * wires the beam view's change, changing and selection callbacks. Those callbacks start a full
 * computation, persist the model on committed changes, and refresh the loads panel. A design is
 * loaded through setBlankModel, either editStart overload, or viewRevisionStart. All of these end
 * in viewModelController.load, and all except setBlankModel go through resume, which also forces
 * an immediate computation. Results, rulers and ranges reach the views through the throttled
 * actions declared below.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using ixtaro.numerics;
using frame.model.@file;
using jalrofen.app;
using jalrofen.config;
using jalrofen.drawing;
using jalrofen.system;
using jalrofen.util.collections;
using jalrofen.utils;
using jalrofen.view;
using ixsavo.limitchecks;
using ixsavo.model.calculation;
using ixsavo.model.design;
using ixsavo.model.equations;
using ixsavo.model.limits;
using ixsavo.model.plots;
using ixsavo.model.solver;
using ixsavo.view.beam;
using ixsavo.view.beam.controller;
using ixsavo.view.client;
using ixsavo.view.client.dao;
using ixsavo.view.controllers;
using ixsavo.view.design.controller.edit;
using ixsavo.view.design.plot.bottomruler;
using ixsavo.view.design.plot.ruler;
using ixsavo.view.min.plot;

namespace ixsavo.view.design.controller
{
	class BeamDesignViewController
	{
		/// <summary>
		/// Phones get the longer throttle delay, 100 rather than 50, for the diagram and equation
		/// actions that use this value.
		/// </summary>
		static int diagramThrottleDelay = Platform.Current.Device.IsPhone ? 100 : 50;

		// Callbacks

		public bool usingAbsoluteCoords { get; set; } = true;
		
		/// <summary>
		/// The payload carries the flattened equations, the current absolute-coordinate flag and
		/// the solver output flags, as sent by toggleAbsoluteCoords.
		/// </summary>
		public ThrottledAction<(EquationPartition[] maybeEquations, bool absolute, solver_output_flags? outputFlags)> propagateToEquations = new ThrottledAction<(EquationPartition[] maybeEquations, bool absolute, solver_output_flags? outputFlags)>(diagramThrottleDelay);
		/// <summary>
		/// Defaults to a no-op so that onSelectedRangeChanged can call it before anything replaces
		/// it.
		/// </summary>
		Action throttledPropagateVisibleEquationPageIndex { get; set; } = delegate{};
		public Action invalidateScrollViewAndMessageViewCallback = delegate { };
		/// <summary>
		/// Uses a fixed delay of 100, independent of the phone-dependent diagram delay.
		/// </summary>
		public ThrottledAction<(max_internal_stress_vertical_plots? maxInternalStressPlots, limit_plot_vectors? limitPlots, stress_ratios? stressRatios)?> updateVerticalDiagramsInGeometryCard = new ThrottledAction<(max_internal_stress_vertical_plots? maxInternalStressPlots, limit_plot_vectors? limitPlots, stress_ratios? stressRatios)?>(100);
		
		/** 
		 *The base diagrams 
		 */
		public readonly ThrottledAction<diagrams_update> onDiagramsUpdate = new ThrottledAction<diagrams_update>(diagramThrottleDelay);
		public readonly ThrottledAction<horizontal_pointer_results?> onHorizontalRulerUpdate = new ThrottledAction<horizontal_pointer_results?>(diagramThrottleDelay);
		
		/**
		 * The response diagrams
		 */
		public readonly ThrottledAction<(diagrams_update, horizontal_pointer_results?)> propagateToResultsPanel = new ThrottledAction<(diagrams_update, horizontal_pointer_results?)>(diagramThrottleDelay);

		/// <summary>
		/// The shortest delay here, so the results-panel ruler follows pointer movement closely.
		/// </summary>
		public readonly ThrottledAction<horizontal_pointer_results?> updateRulerInResultsPanel = new ThrottledAction<horizontal_pointer_results?>(10);
		public readonly ThrottledAction<PlotsBottomRulerViewModel> propagateRangeToResultsPanel = new ThrottledAction<PlotsBottomRulerViewModel>(50);
		public readonly ThrottledAction<object> onDocumentReloaded = new ThrottledAction<object>(50);
		public readonly ThrottledAction<object> rightPanelMaterialAndCrossSectionReceiveProps = new ThrottledAction<object>(50);
		/// <summary>
		/// A one-second delay collapses bursts of refresh requests into fewer reloads.
		/// </summary>
		public readonly ThrottledAction<object> onDatabaseListsNeedRefresh = new ThrottledAction<object>(1000);
		public readonly ThrottledAction<object> propagateToLoadsPanel = new ThrottledAction<object>(200);
		public readonly ThrottledAction<(internal_stress_vertical_plots? bendingPlots, 
			max_internal_stress_vertical_plots? maxBendingPlots, limit_plot_vectors? limitPlots, stress_ratios? stressRatios)?> updateVerticalDiagramsInResultsPanel = 
			new ThrottledAction<(internal_stress_vertical_plots? bendingPlots, 
				max_internal_stress_vertical_plots? maxBendingPlots, limit_plot_vectors? limitPlots, 
				stress_ratios? stressRatios)?> (50);
		
		public readonly ThrottledAction<vertical_pointer_results?> propagateVerticalDiagramRulerToResultsPanel = new ThrottledAction<vertical_pointer_results?>(50);

		public ThrottledAction<(IPortableView sideBar, BeamAnalysisModel model)> onBeamCardsUpdate = new ThrottledAction<(IPortableView sideBar, BeamAnalysisModel model)>(50);
		public Action relayoutScrollView = delegate { };
		public Action onRevisionStateChanged = delegate { };
		public Action refreshAnnotationViews = delegate { };
		public Action onTimestampUpdated = delegate { };
		public Action showHideLeftRightButtons = delegate { };
		public jalrofen.app.user_context userContext { get; set; }
		public Action closeResultsPage = delegate { };

		/// <summary>
		/// The model is read by format, displayShapeEditor and the external file controller, and is
		/// filled in by viewModelController.load.
		/// </summary>
		public readonly DesignViewModel model = new DesignViewModel();
		public readonly ReaderWriterMutex modelReadWrite = new ReaderWriterMutex();
		
		public RulerPseudoModel rulerModel, verticalRulerModel;

		public bool readOnlyMode { get; set; }
		/// <summary>
		/// createPlotsBottomRulerModel dereferences state.input.Value, so an input must have been
		/// computed before the range is propagated.
		/// </summary>
		public design_calculation_state state;

		// Controllers

		public BeamInteractionController beamInteractionController;
		public EquationsSelectedRangeController equationsSelectedRangeController;
		public UndoHistoryController undoHistoryController;
		KeyHandlerController keyHandlerController;
		ResultsBroadcastController resultsBroadcastController;
		public DesignEditController editController;
		public DesignViewModelController viewModelController;
		public CalculationController calculationController;
		public InputFocusController inputFocusController;
		public BeamExternalFileController externalFile;
		/// <summary>
		/// True when the caller supplied a focus controller. In that case handleKeypress skips that
		/// controller, leaving it to whoever owns it.
		/// </summary>
		bool sharedInputFocus;
		
		public Action<full_results?> onFullResults;
		public Action<string> displayResultsPage;
	
		/// <summary>
		/// Precedence is the palette format, then the containing frame's format, then the design's
		/// own format.
		/// </summary>
		public report_formatting format => (model.beamPaletteFormat ?? model.frame?.frame.format ?? model.design.format).Value;
		/// <summary>
		/// Results modules show only when a full result exists, it requests display, and its solver
		/// input has at least one load.
		/// </summary>
		public bool displayResultsModules => state.full is { displayResults: true } full && full.solverInput is { hasAnyLoads: true };

		public bool isNotPalette;
		public static bool isHorizontalPhoneWithRightEdgeNumpad => Platform.Current.Device.IsPhone && (Platform.Current.Device.isInterfaceHorizontal);
		public number_display_formatting notation { get; set; }
		public LightweightUserUnitsFacade userUnits { get; set; }
		public bool flipMoment { get; set; }
		public bool displayShapeEditor => CrossSectionModelHelper.hasCrossSection(model.design.crossSection);
		public bool desktopLayout { get; set; }
		public Action<BeamAnalysisModel, PersistedCrossSectionModel> onPersisted;

		public System.Func<string, string, Task<jalrofen.view.dialog_message_response>> showErrorAlert;

		/// <summary>
		/// The syncNumpad lambda reads inputFocusController only when it is invoked, so assigning
		/// that field later in the constructor still works.
		/// </summary>
		public BeamDesignViewController(bool enableAddSupports = true, bool enableEditBeamLength = true, InputFocusController focusController =null, bool? enablePlusButtonOverride= null, bool isNotPalette = true)
		{ 
			this.isNotPalette = isNotPalette;
			beamInteractionController = BeamInteractionController.createAndWireUpBeamViewController(IGInstance.current, new AnimationService(), enableAddSupports, enableEditBeamLength, true, enablePlusButtonOverride);
			resultsBroadcastController = new ResultsBroadcastController { controller = this };
			editController = new DesignEditController { controller = this };
			viewModelController = new DesignViewModelController { controller = this };
			// Full-calculation and horizontal-ruler updates are routed through
			// resultsBroadcastController, which must be built before this initializer runs.
			calculationController = new CalculationController
			{
				controller = this,
				onFullCalculationUpdate = resultsBroadcastController.onFullCalculationUpdate,
				onHorizontalRulerUpdate = (a,v) => resultsBroadcastController.onHorizontalRulerUpdate(a, v)
			};
			equationsSelectedRangeController = new EquationsSelectedRangeController { appController = this };
			keyHandlerController = new KeyHandlerController { designViewController = this };
			
			// The beam view reports its edits back through these three hooks.
			beamInteractionController.modelChanged = onBeamViewModelChanged;
			beamInteractionController.modelChanging = onBeamViewModelChanging;
			beamInteractionController.selectionChanged = onBeamViewSelectionChanged;
			beamInteractionController.clearGlobalAppFocus = () =>
			{
				UIFrameworkUtils.clearAllFocus(beamInteractionController);
			};
			
			beamInteractionController.syncNumpadWithTouchUpdate = () =>
			{
				inputFocusController.syncNumpadWithTouchUpdate();
			};
			
			sharedInputFocus = focusController != null;
			inputFocusController = focusController ?? new InputFocusController
			{
				onGetUnits = () => userUnits,
				onGetNotation = () => notation
			};
			externalFile = new BeamExternalFileController { controller = this };
		}

		/// <summary>
		/// Runs for a committed edit: recompute, persist, then refresh the loads panel.
		/// </summary>
		void onBeamViewModelChanged()
		{
			// Kick off full computation 
			calculationController.triggerFullComputation();
			// Propagate everything back
			viewModelController.persist();
			propagateToLoadsPanel.invoke();
		}
		
		void onBeamViewSelectionChanged()
		{
			calculationController.onHorizontalRulerDirty();
			propagateToLoadsPanel.invoke();
		}
		
		/// <summary>
		/// Runs during an in-progress edit. It recomputes with different arguments and does not
		/// persist.
		/// </summary>
		void onBeamViewModelChanging()
		{
			// Kick off full computation 
			calculationController.triggerFullComputation(null, false, true);
			propagateToLoadsPanel.invoke();
		}

		/// <summary>
		/// Does not call _intializeResults, so no computation is started here.
		/// </summary>
		public void setBlankModel()
		{
			model.collection = "beam-analysis";
			viewModelController.load(DesignFileClient.createBlankDesign());
		}

		/// <summary>
		/// Standalone beam: the undo history is initialised first, and its revision chooses which
		/// design revision to load. Undo resumes are routed back into resume.
		/// </summary>
		public void editStart((string collection, string id) id, (string collection, string id, string revision)? externalFile)
		{
			undoHistoryController = new BeamUndoHistoryController
			{
				onResume = (c, m) => resume(c, m)
			};
			this.externalFile.init(externalFile);
			var history = undoHistoryController.initHistory(userContext, id.collection, id.id);
			var model = DesignFileLoadClient.maybeLoadBeamDesign(userContext, id, history.revision);
			resume(id.collection, model);
		}

		/// <summary>
		/// Beam inside a frame: the beam revision is the one the frame records for this id. If the
		/// frame or the matching beam is missing, beamRevisionId is null. The loaded model is
		/// passed to the history as its head.
		/// </summary>
		public void editStart((string collection, string id) id, (string collection, string id) frameId)
		{
			undoHistoryController = new FrameBeamUndoHistoryController() { designViewController = this };
			var frame = FrameDesignLoadClientProxy.maybeLoadFrameAndBeams(frameId.collection, frameId.id, null, userContext);
			var beamRevisionId = frame?.beams.filter(a => a.Item1.id == id.id).map(a => a.Item1.revision).FirstOrDefault();
			var model = DesignFileLoadClient.maybeLoadBeamDesign(userContext, id, beamRevisionId);
			undoHistoryController.initHistory(userContext, id.collection, id.id, headOverride: model);
			resume(id.collection, model, (frameId.collection, frame));
		}

		/// <summary>
		/// All frame and palette fields are overwritten on every call, so resuming without a frame
		/// clears any previous frame.
		/// </summary>
		public void resume(string collection, BeamAnalysisModel _model, (string collection, FrameViewModel frameViewModel)? frame = null, report_formatting? beamPaletteFormat = null)
		{
			model.collection = collection;
			model.frameCollection = frame?.collection;
			model.frame = frame?.frameViewModel;
			model.beamPaletteFormat = beamPaletteFormat;
			viewModelController.load(_model);
			_intializeResults(forceImmediate: true);	
		}

		
		/// <summary>
		/// The cross-section state is set before the computation that depends on it.
		/// </summary>
		public void _intializeResults(bool forceImmediate)
		{
			editController.setCrossSectionState();
			calculationController.triggerFullComputation(forceImmediate: forceImmediate);
		}

		/// <summary>
		/// Loads a fixed revision. The frame is loaded only when a handle is given, and a null load
		/// result leaves the design without a frame.
		/// </summary>
		public void viewRevisionStart(string collection, string maybeId, string revisionId, (string collection, string id, string revision)? frameHandle = null)
		{
			var model = DesignFileLoadClient.maybeLoadBeamDesign(userContext, (collection, maybeId), revisionId);
			Conditions.assert.notNull(model, "Expected not null");
			var frame = frameHandle is { } handle ? FrameDesignLoadClientProxy.maybeLoadFrameAndBeams(handle.collection, handle.id, handle.revision, userContext) : null;
			resume(collection, model, frame == null ? null : (frameHandle.Value.collection, frame));
		}
		
		/// <summary>
		/// Runs while a value is still changing: it recomputes without persisting.
		/// </summary>
		public void handleLoadPanelValueChanging()
		{
			// Kick off full computation 
			calculationController.triggerFullComputation();
		}
			
		/// <summary>
		/// Persists first, then recomputes, as onBeamViewModelChanged does, but without refreshing
		/// the loads panel.
		/// </summary>
		public void handleLoadPanelValueChanged()
		{
			viewModelController.persist();
			// Kick off full computation 
			calculationController.triggerFullComputation();
		}

		public void onLoadCellViewSelected(string id)
		{
			UIFrameworkUtils.clearAllFocus(beamInteractionController);
			selectLoad(id, true);
		}

		/// <summary>
		/// Events are suppressed on the beam view, so selection is not echoed back. The ruler is
		/// marked dirty so pointer results are recomputed for the new load.
		/// </summary>
		public void selectLoad(string id, bool propagateBackToLoadsPanel)
		{
			beamInteractionController.startSelectedLoadMode(id, triggerEvents: false);
			calculationController.onHorizontalRulerDirty();
			if (propagateBackToLoadsPanel)
			{
				propagateToLoadsPanel.invoke(data: true);
			}
		}

		/// <summary>
		/// Does not restyle the view; applyStyles has to be called afterwards to switch the
		/// stylesheet.
		/// </summary>
		public void setReadOnlyMode(bool value)
		{
			readOnlyMode = value;
			beamInteractionController.interactiveReadOnlyMode = value;
		}
		
		public void  applyStyles()
		{
			var stylesheet = readOnlyMode ? BeamViewStyles.readOnly : BeamViewStyles.editable;
			beamInteractionController.view.stylesheet = stylesheet;
		}

		public void onSelectedRangeChanged()
		{
			throttledPropagateVisibleEquationPageIndex();
			_propagateRangeToResultsPanel();
		}
		
		/// <summary>
		/// The range labels are refreshed before the equations are re-sent with the new flag.
		/// </summary>
		public void toggleAbsoluteCoords()
		{
			usingAbsoluteCoords = !usingAbsoluteCoords;

			_propagateRangeToResultsPanel();
			
			var full = state.full;
			propagateToEquations.invoke((full?.flattenedEquations, usingAbsoluteCoords, full?.outputFlags));
		}

		public void _propagateRangeToResultsPanel()
		{
			var bottomRulerModel = createPlotsBottomRulerModel();
			propagateRangeToResultsPanel.invoke(bottomRulerModel);
		}
	
		/// <summary>
		/// Pushes units and notation both to this controller and to the beam view so the two format
		/// values identically.
		/// </summary>
		public void copyModelSettingsToControllers()
		{
			var (userUnits2, notation2) = FormatModelController.readFormatting(format);
			userUnits = userUnits2;
			beamInteractionController.view.userUnits = userUnits2;
			notation = notation2;
			beamInteractionController.view.notation = notation2;
			flipMoment = format.flipMomentDiagram.Value;
		}

		/// <summary>
		/// In absolute mode the labels are the interpolated ends, with caption "x". In relative
		/// mode they are measured from the left end, with caption "u"; for example, ends 2 and 5
		/// give labels 0 and 3. The outer labels are always 0 and the beam length, and the raw
		/// interpolated ends are passed through unchanged.
		/// </summary>
		PlotsBottomRulerViewModel createPlotsBottomRulerModel()
		{
			var length = state.input.Value.beamLength;

			var isAbsolute = usingAbsoluteCoords;
			var left = isAbsolute ? equationsSelectedRangeController.interpolatedLeft : 0;
			var right = isAbsolute
				? equationsSelectedRangeController.interpolatedRight
				: equationsSelectedRangeController.interpolatedRight - equationsSelectedRangeController.interpolatedLeft;

			return new PlotsBottomRulerViewModel
			{
				displayAboluteScale = isAbsolute,
				leftLabel = (left).withUnitsOf(MeasurementType.Length).valueInPreferredUnits("length", userUnits, notation, false, true, true),
				rightLabel = right.withUnitsOf(MeasurementType.Length).valueInPreferredUnits("length", userUnits, notation, false, true, true),
				leftMostLabel = (0d).withUnitsOf(MeasurementType.Length).valueInPreferredUnits("length", userUnits, notation, false, true, true),
				rightMostLabel = length.valueInPreferredUnits("length", userUnits, notation, false, true, true),
				leftCaption = isAbsolute ? "x" : "u",
				interpolatedLeft = equationsSelectedRangeController.interpolatedLeft,
				interpolatedRight = equationsSelectedRangeController.interpolatedRight
			};
		}

		/// <summary>
		/// Returns true as soon as one handler consumes the key; otherwise returns false.
		/// </summary>
		public bool handleKeypress(string chars, jalrofen.view.SpecialKey? code)
		{
			// Give the palette a shot first
			if (!sharedInputFocus && inputFocusController.handleKeyInput(chars, code))
			{
				return true;
			}

			if (keyHandlerController.handleKeypress(chars, code))
			{
				return true;
			}
			return false;
		}
	}
}
