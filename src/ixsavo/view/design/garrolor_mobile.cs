/*
 * Builds beam design result panels and the interactive diagram machinery behind them. Two result
 * pages, one for tensile force and one for top bending stress, add rows of numbers under their
 * charts: strength limits, maxima and capacity percentages. DiagramsInteractionController,
 * DiagramsView and the abstract DiagramView handle ruler touches, map world x to screen x, and
 * draw the plots and rulers. Data arrives through receiveProps: each page calls its base first,
 * then fills row captions from limit and ratio results, but only when strength output is enabled.
 * DiagramView.create builds the controller, view and ruler controller and links them through
 * wireUp. The controller holds the x range that DiagramsView uses for every coordinate mapping.
 */
using System;
using System.Linq;
using ixtaro;
using ixtaro.drawing;
using ixtaro.drawing.structuredtext;
using ixtaro.numerics;
using ixtaro.strings;
using Newtonsoft.Json;
using ixsavo.model;
using ixsavo.model.calculation;
using ixsavo.model.equations;
using ixsavo.model.limits;
using ixsavo.model.material;
using ixsavo.model.solver;
using ixsavo.model.strength;
using ixsavo.view.beam;
using ixsavo.view.crosssections.summary;
using ixsavo.view.design.controller;
using ixsavo.view.design.diagrams;
using ixsavo.view.design.editor;
using ixsavo.view.design.plot;
using ixsavo.view.design.plot.ruler;
using ixsavo.view.design.resultspanel;
using ixsavo.view.design.resultspanel.panels;
using ixsavo.view.design.ruler;
using ixsavo.view.min.diagrams;
using ixsavo.view.min.diagrams.model;
using ixsavo.view.min.plot;
using jalrofen.app;
using jalrofen.apps;
using jalrofen.apps.nls;
using jalrofen.config;
using jalrofen.drawing;
using jalrofen.util;
using jalrofen.util.collections;
using jalrofen.vectors;
using jalrofen.view;


namespace ixsavo.view.design.resultspanel.panels
{
	/// <summary>
	/// Result page for tensile force: the chart and equation rows come from the base class, and
	/// strength detail rows are added when strength output is enabled.
	/// </summary>
	internal class TensileForcePage : ChartPageWithEquations, ResultPage, IPortableView
	{

		public override string title => nl.strings / ixtaro.strings.deflection_labels.tensile_force;

		private DetailsPropertyView allowed;

		private DetailsPropertyView allowedYielding;

		private DetailsPropertyView allowedRupture;

		private DetailsPropertyView maxTension;

		private DetailsPropertyView tensionRatio;

		public TensileForcePage()
		{
            // The helper is assigned in the constructor so it is in place before create is called.
            helper = new TensileForceDiagramHelper();
		}

		public override void create()
		{
			base.create();

			// When strength output is off, the five row fields stay null. The notNull filter below
			// keeps them out of the subviews.
			if (this.enableStrengthOutput)
			{
				// Header row of the strength block. drawTopBorder separates it from the rows
				// above, and its caption is filled from the tension limit's allowed value.
				this.allowed = new DetailsPropertyView
				{
					description = nl.strings / ixtaro.strings.deflection_axial_force.allowable_tensile_strength,
					drawTopBorder = true
				};
				// The yielding row's symbol is a fraction built from two subscripted texts: P with
				// subscript n over Omega with subscript t.
				this.allowedYielding = new DetailsPropertyView
				{
					symbol = new SubscriptedTextRatio
					{
						Numerator = new SubscriptedText
						{
							Text = "P",
							Subscript = "n"
						},
						Denominator = new SubscriptedText
						{
							Text = "\u03a9",
							Subscript = "t"
						}
					},
					description = nl.strings / ixtaro.strings.deflection_axial_force.yielding_tensile_strength
				};
				// Same fraction as the yielding row, except that the denominator subscript is tr
				// for rupture.
				this.allowedRupture = new DetailsPropertyView
				{
					symbol = new SubscriptedTextRatio
					{
						Numerator = new SubscriptedText
						{
							Text = "P",
							Subscript = "n"
						},
						Denominator = new SubscriptedText
						{
							Text = "\u03a9",
							Subscript = "tr"
						}
					},
					description = nl.strings / ixtaro.strings.deflection_axial_force.rupture_tensile_strength
				};
				this.maxTension = new DetailsPropertyView
				{
					symbol = new SubscriptedText
					{
						Text = "P",
						Subscript = "max"
					},
					description = nl.strings / ixtaro.strings.deflection_axial_force.maximum_tensile_load
				};
				this.tensionRatio = new DetailsPropertyView
				{
					description = nl.strings / ixtaro.strings.deflection_limits.capacity
				};
			}
			// Only the non-null rows are added as subviews. children lists the same rows in a
			// different order, followed by the diagram and equations views from the base.
			this.addSubviews(new IPortableView[5]
			{
				this.maxTension,
				this.allowed,
				this.allowedYielding,
				this.allowedRupture,
				this.tensionRatio
			}.notNull().ToArray());
			this.children = new IPortableView[7]
			{
				this.maxTension,
				this.tensionRatio,
				this.allowed,
				this.allowedYielding,
				this.allowedRupture,
				this.diagramsView,
				this.equationsModuleView
			};
		}

		public override void receiveProps(diagrams_update update)
		{
			base.receiveProps(update);
			// Without strength output the rows were never created, so the method returns here
			// before touching them.
			if (!enableStrengthOutput)
			{
				return;
			}
			// Every access below is null-conditional. A missing limitPlots or loadRatios yields
			// null values rather than an exception.
			tension_limit tensionPlot = update.results.limitPlots?.tensionLimit;
			allowed.caption = format(tensionPlot?.allowed, null);
			limiting_ratio? tensionResults = update.results.loadRatios?.tensile;
			maxTension.caption = format(tensionResults?.maxAbsolute, null);
			tensionRatio.caption = LimitUtils.percent(tensionResults?.ratio);
			jalrofen.core.config.theme _theme = Presentation.Current.lightThemeAlpha;
			// If tensionPlot is null, the whole chain evaluates to null and makeDetailsView hides
			// the row.
			makeDetailsView(allowedYielding, tensionPlot?.allowedBreakdown.yielding, _theme);
			makeDetailsView(allowedRupture, tensionPlot?.allowedBreakdown.rupture, _theme);
		}

        string format(NumericValue? value, string fallback)
        {
            // Every force caption on this page goes through this method, so all of them use the
            // controller's units for the "force" kind.
            return LimitUtils.format(controller, value, "force", fallback);
        }

		void makeDetailsView(DetailsPropertyView view, strength_result result, jalrofen.core.config.theme _theme)
		{
			// A row reads "not applicable" only when there is no value and notApplicable is true.
			// For example, value null with notApplicable false falls through to format(null,
			// unknown text).
			var isNotApplicable = result?.value == null && result?.notApplicable == true;
			view.caption = isNotApplicable
			? nl.strings / ixtaro.strings.deflection_limits.not_applicable
			: format(result?.value, nl.strings / ixtaro.strings.deflection_limits.unknown);
			// A null result hides the row entirely, whatever caption was set above.
			view.hide = result == null;
			// A new stylesheet is built on every call, with both foreground colours set to the
			// theme's subtle foreground.
			view.NormalStyle = new stylesheet
			{
				ForegroundColor = _theme.subtle.foreground,
				SoftForegroundColor = _theme.subtle.foreground
			};
		}

		protected override (object, (string, SumArray), EquationPartition)? getEquationRow(EquationPartition equations, bool usingAbsoluteCoords, LightweightUserUnitsFacade userUnits, number_display_formatting notation, string xVariableName, solver_output_flags? flags)
		{
			// The tuple is the page's symbol, an equation view built from the aggregate force x
			// coefficients in "force" units, and the partition it came from. Coordinates, units,
			// notation and the x variable name are passed straight through.
			return (
				TensileForceDiagramHelper.symbol,
				ixsavo.view.client.EquationsClient.generateEquationView(usingAbsoluteCoords, equations, equations.aggregate.forceXCoefficients, "force", xVariableName, userUnits, notation),
				equations
			);
		}
	}
}

namespace ixsavo.view.design.resultspanel.panels
{
	using ixtaro.drawing.structuredtext;
	using ixtaro.numerics;

	using ixsavo.model.calculation;
	using ixsavo.model.limits;
	using ixsavo.model.strength;

	using ixsavo.view.crosssections.summary;
	using ixsavo.view.design.editor;
	using ixsavo.view.min.diagrams;
	using ixsavo.view.min.plot;

	using jalrofen.app;
	using jalrofen.apps;
	using jalrofen.apps.nls;
	using jalrofen.config;
	using jalrofen.drawing;
	using jalrofen.util.collections;
	using jalrofen.view;
	using ixsavo.view.design.controller;

	/// <summary>
	/// Result page for bending stress at the top fibre. It shows tension and compression limits,
	/// maxima and capacity, and on premium it also shows a vertical diagrams view.
	/// </summary>
	internal class TopBendingStressPage : ChartPage, ResultPage, IPortableView
	{

		/// <summary>
		/// The title is the localized "bending stress" text followed by the localized "top" text in
		/// parentheses.
		/// </summary>
		public override string title => NLStrings.Current[ixtaro.strings.deflection_labels.bending_stress].toLocalized() + " (" + NLStrings.Current[ixtaro.strings.deflection_labels.top].toLocalized() + ")";

		private DetailsPropertyView strenghTension;

		private DetailsPropertyView maxTension;

		private DetailsPropertyView percentTension;

		private DetailsPropertyView strengthCompression;

		private DetailsPropertyView maxCompression;

		private DetailsPropertyView percentCompression;

		public TopBendingStressPage()
		{
            helper = new TopBendingStressDiagramHelper();
		}

		public override void create()
		{
			base.create();

			// Outside premium the field is left as it was. The null handling in addSubviews and
			// triggerClearInteractionConditionally covers the case where it is null.
			if (App.Current.isPremium)
			{
				this.maybeVerticalDiagramsView = new DesignVerticalDiagramsView()
				{
					focusContext = this.focusContext,
					designViewController = controller
				};
			}

			if (this.enableStrengthOutput)
			{
				// The tension and compression limits both use subscript n. Only the first row,
				// tension, draws the top border that opens the strength block.
				strenghTension = new DetailsPropertyView()
				{
					symbol = new SubscriptedText()
					{
						Text = nl.strings / ixtaro.strings.deflection_symbols.bending_stress_symbol,
						Subscript = "n"
					},
					description = nl.strings / ixtaro.strings.deflection_bending_stress.limit_tension,
					drawTopBorder = true
				};
				maxTension = new DetailsPropertyView()
				{
					symbol = new SubscriptedText()
					{
						Text = nl.strings / ixtaro.strings.deflection_symbols.bending_stress_symbol,
						Subscript = "max"
					},
					description = nl.strings / ixtaro.strings.deflection_bending_stress.maximum_tension
				};
				percentTension = new DetailsPropertyView()
				{
					description = nl.strings / ixtaro.strings.deflection_limits.capacity
				};

				strengthCompression = new DetailsPropertyView()
				{
					symbol = new SubscriptedText()
					{
						Text = nl.strings / ixtaro.strings.deflection_symbols.bending_stress_symbol,
						Subscript = "n"
					},
					description = nl.strings / ixtaro.strings.deflection_bending_stress.limit_compression,
				};
				maxCompression = new DetailsPropertyView()
				{
					symbol = new SubscriptedText()
					{
						Text = nl.strings / ixtaro.strings.deflection_symbols.bending_stress_symbol,
						Subscript = "max"
					},
					description = nl.strings / ixtaro.strings.deflection_bending_stress.maximum_compression
				};
				percentCompression = new DetailsPropertyView()
				{
					description = nl.strings / ixtaro.strings.deflection_limits.capacity
				};
			}
			addSubviews(new IPortableView[]
			{
				strenghTension,
				maxTension,
				percentTension,
				strengthCompression,
				maxCompression,
				percentCompression,
				maybeVerticalDiagramsView
			}.notNull().ToArray());
			// children puts the maxima and capacity rows first, then the limits, then the diagram
			// views.
			this.children = new IPortableView[]
			{
				maxTension,
				percentTension,
				maxCompression,
				percentCompression,
				strenghTension,
				strengthCompression,
				diagramsView,
				maybeVerticalDiagramsView
			};
		}



		public override void receiveProps(diagrams_update update)
		{
			base.receiveProps(update);
			if (!enableStrengthOutput) {
				return;
			}

			// Both ratios come from the same stressRatios object, so both are null when it is
			// missing.
			limiting_ratio? top_tension = update.results.stressRatios?.bendingStrengthTensionTop, top_compression = update.results.stressRatios?.bendingStrengthCompressionTop;


			// Stress captions use the "pressure" unit kind and pass no fallback text.
			strenghTension.caption = LimitUtils.format(controller, top_tension?.limit, "pressure");
			maxTension.caption = LimitUtils.format(controller, top_tension?.maxAbsolute, "pressure");
			percentTension.caption = LimitUtils.percent(top_tension?.ratio);
			strengthCompression.caption = LimitUtils.format(controller, top_compression?.limit, "pressure");
			maxCompression.caption = LimitUtils.format(controller, top_compression?.maxAbsolute, "pressure");
			percentCompression.caption = LimitUtils.percent(top_compression?.ratio);
		}

		public void receiveProps((EquationPartition[], bool, solver_output_flags?) props)
		{
		}

		public override void triggerClearInteractionConditionally(FocusableView excludedView) {
			base.triggerClearInteractionConditionally(excludedView);
			// The vertical diagrams view exists only on premium, so clearing is forwarded to it
			// only when it is present.
			maybeVerticalDiagramsView?.triggerClearInteractionConditionally(excludedView);
		}
	}
}


namespace ixsavo.view.design.plot
{
	using System;
	using System.Runtime.CompilerServices;

	using ixsavo.model;
	using ixsavo.view.beam;
	using ixsavo.view.design.controller;
	using ixsavo.view.design.ruler;

	using jalrofen.apps.nls;
	using jalrofen.drawing;

	using ixsavo.view.design.plot.bottomruler;
	using jalrofen.view;
	using jalrofen.vectors;
	using ixsavo.view.design.plot.ruler;
	using jalrofen.utils;
	using ixsavo.view.min.plot;

	using ixtaro.numerics;
	using jalrofen.config;
	using ixsavo.model.calculation;
	using jalrofen.app;
	using ixsavo.model.equations;
	using ixsavo.model.limits;

	/// <summary>
	/// Tracks touch state for a diagrams view. Selection is the active drag target, Preselection is
	/// the element under the finger, selectedMarker is the label being edited by numpad, and
	/// isDragging and wasSelectionSetInTouchDown record what happened at touch down.
	/// </summary>
	internal class DiagramsInteractionController : SelectableController
	{
		public RulerController rulerController;

		public System.Action triggerHapticResponse;

		public System.Action syncNumpadWithTouchUpdate;

		/// <summary>
		/// These delegates default to no-ops because TouchEnd and the edit flow invoke them without
		/// null checks.
		/// </summary>
		public Action<(BindableLabelController, rectangle)> triggerStartOrUpdateNumpadMode = (arg) => { };
		public Action onUpdateEquationRange = () => { };

		/// <summary>
		/// setRulerDirty routes calculateRulerValues through this throttle instead of calling it
		/// directly on every change.
		/// </summary>
		private readonly ThrottledAction<object> rulerThrottle = new ThrottledAction<object>(rulerDelayMilliseconds);
		public BeamDesignViewController designViewController { get; set; }

		/// <summary>
		/// Static so that the field initializer of rulerThrottle above can reference it.
		/// </summary>
		static int rulerDelayMilliseconds
		{
			get
			{
				return 10;
			}
		}

		// set this to false to hide all the left and right side length labels; as this may be overkill for reports
		public bool enableRulerLabels { get; set; } = true;

		public Action calculateRulerValues { get; set; }

		public DiagramsView view { get; set; }

		public BindableLabelController selectedMarker { get; private set; }
		private ITouchableController Selection { get; set; }
		public ISelectableController Preselection { get; private set; }
		bool isDragging;
		/// <summary>
		/// Without a design view controller, the controller is treated as editable.
		/// </summary>
		public bool interactiveReadOnlyMode => designViewController?.readOnlyMode ?? false;
		bool wasSelectionSetInTouchDown;

		/// <summary>
		/// Links the ruler controller and the view back to this controller and gives the ruler the
		/// view's ruler view. It then installs left and right label controllers that redraw through
		/// this controller and report edits to the ruler controller. It needs rulerController and
		/// view assigned first.
		/// </summary>
		public void wireUp()
		{
			rulerController.diagramsInteractionController = this;
			view.controller = this;
			rulerController.diagramsInteractionController = this;
			rulerController.rulerView = view.rulerView;
			view.rulerView.leftPositionLabelController = new RulerEditLabelController()
			{
				diagramsView = view,
				onInvalidate = invalidate,
				onLabelValueChanged = rulerController.onLabelValueChange
			};
			view.rulerView.rightPositionLabelController = new RulerEditLabelController()
			{
				diagramsView = view,
				onInvalidate = invalidate,
				onLabelValueChanged = rulerController.onLabelValueChange,
				isRightSideLabel = true
			};
		}

		public System.Action invalidateHook { get; set; } = () => { };


        public void TouchStart(touch_args args)
        {
			// There are three cases. An edit label only preselects, with no drag. The ruler starts
			// a drag immediately, which also happens in read-only mode. Anything else clears the
			// state. In read-only mode a label hit falls through to the later branches.
			var proximate = hitTest(args.location);
			if (proximate is RulerEditLabelController && !interactiveReadOnlyMode)
			{
				Selection = null;
				Preselection = proximate;
				wasSelectionSetInTouchDown = false;
				isDragging = false;
			}
			else if (proximate is RulerController ruler)
			{
				Selection = ruler;
				Preselection = ruler;
				wasSelectionSetInTouchDown = true;
				isDragging = true;
				ruler.beginDraggingState(args.location, args.velocity);
				invalidate();
			}
			else
			{
				Selection = null;
				Preselection = null;
				wasSelectionSetInTouchDown = false;
				isDragging = false;
			}
			invalidateHook();
		}

		public bool panCapture(Vector location)
		{
			// Returns true when the location hits a position marker or the ruler strip.
			return hitTest(location) != null;
		}

        public void TouchMove(touch_args args)
        {
			// While dragging, movement goes to the drag target and the numpad is kept in sync.
			// Otherwise only the hover highlight follows the finger.
			if (isDragging) {
				Selection.UpdateDrag(args.location, args.velocity);
				invalidateHook();
				syncNumpadWithTouchUpdate();
			} else {
				Preselection = hitTest(args.location);
				invalidateHook();
			};
        }

		public void TouchEnd(touch_args args)
        {
			// True only when touch down chose the ruler. In that case the release point is not
			// hit-tested again.
			var releasedOverSelection = wasSelectionSetInTouchDown;
			wasSelectionSetInTouchDown = false;

			Preselection = null;
			if (isDragging) {
				Selection.endDraggingState();
				isDragging = false;
			}

			// After a ruler drag the target is the ruler itself, so neither branch below acts. A
			// label tap opens the numpad, and a tap on empty space clears focus.
			var touchTarget = releasedOverSelection ? (ISelectableController)Selection : hitTest(args.location);

			if (touchTarget is RulerEditLabelController touchedTarget &&  !interactiveReadOnlyMode) {
				triggerHapticResponse?.Invoke();
				selectedMarker = touchedTarget;
				Selection = rulerController;
				// A label with no hit region uses an empty rectangle at the origin. The frame is
				// then outset by 22 in both directions, giving the numpad anchor a larger area
				// than the label itself.
				rectangle frame = touchedTarget.Label.maybeHitRegion is rectangle r ? r : rectangle.emptyAtOrigin;
				triggerStartOrUpdateNumpadMode((touchedTarget, frame.Outset(22, 22)));
			} else {
				if (touchTarget == null) {
					UIFrameworkUtils.clearAllFocus();
				}				
			}

        }

		public void TouchCancel()
        {
			// Redraws only if some selection state was set, then cancels any ruler drag.
			onClearSelectionConditionally();
			rulerController.cancelDraggingState();
		}

		/// <summary>Note that it is the responsibility of caller to redraw</summary>
		/// <returns>
		/// whether anything was cleared
		/// </returns>
		bool clearSelectionState()
		{
			// Despite its name, this flag is true when any selection state was set, which is when
			// clearing actually changes something.
			var wasPreviouslyCleared = isDragging || Selection != null || Preselection != null || selectedMarker != null;
			isDragging = false;
            Selection = null;
            Preselection = null;
			selectedMarker = null;
			wasSelectionSetInTouchDown = false;
			return wasPreviouslyCleared;
		}

		public void onClearSelectionConditionally()
		{
			bool didModifyState = clearSelectionState();
			// Nothing changed, so the redraw is skipped.
			if(!didModifyState) {
				return;
			}
			invalidate();
		}

		public void invalidate()
		{
			invalidateHook();
		}

		public void setRulerDirty()
		{
			rulerThrottle.invoke(calculateRulerValues);
		}

		public void setRange(double xMin, value_with_units xSpan)
		{
			// The range is stored here and read by DiagramsView for every world-to-screen mapping.
			this.xMin = xMin;
			this.xSpan = xSpan;
		}

		private ISelectableController hitTest(Vector location)
		{
			// Position markers take priority. The ruler strip is returned only when no marker lies
			// under the location, and null means nothing was hit.
			ISelectableController ret = view._getMarkerAtLocation(location);
			if (ret == null && (rulerController.rulerView.getHitRegion().contains(location)))
			{
				ret = rulerController;
			}
			return ret;
		}
        public double xMin { get; private set; }
        public value_with_units xSpan { get; private set; }
    }
}

namespace ixsavo.view.design.plot
{
	using ixsavo.model;
	using jalrofen.app;
	using jalrofen.apps.nls;
	using jalrofen.drawing;
	using jalrofen.util.collections;
	using jalrofen.vectors;
	using System;
	using ixsavo.view.beam;
	using ixsavo.view.design.plot.bottomruler;
	using ixsavo.view.design.plot.ruler;
	using ixtaro.strings;
	using jalrofen.apps;
	using ixtaro.numerics;
	using ixsavo.model.calculation;
	using ixtaro.drawing.structuredtext;
	using jalrofen.config;

	using ixsavo.view.design.editor;

	/// <summary>
	/// Lays out and draws the plots, the top ruler with its length labels, and the bottom ruler,
	/// using the controller's x range to map between world and screen coordinates.
	/// </summary>
	internal class DiagramsView
	{
		public DiagramsInteractionController controller {get; set;}

		public readonly PlotListView plotsView = new PlotListView();

		public readonly RulerView rulerView = new RulerView()
		{
			lengthLabelLayoutView = {
				pen = new Pen() {
					Color = ixsavo.view.app.IxsavoPresentation.Current.dimensionLineColor,
					Width = 0.5,
				}
			},
		};

		public double bottomRulerAllowance => Presentation.Current.RowHeight;

		private double rulerHeight
		{
			get
			{
				// With ruler labels disabled, the ruler row takes no height, so layout and
				// requiredHeight drop it.
				return controller.enableRulerLabels ? rulerView.rowHeight : 0.0;
			}
		}
		public readonly PlotsBottomRulerView plotsBottomRulerView = new PlotsBottomRulerView();

		public double requiredHeight => (rulerHeight) + plotsView.requiredHeight;

		public double xMin => controller.xMin;

		public double xSpan => controller.xSpan.ValueInDefaultUnits;

		public beam_view_stylesheet stylesheet { get; set; }

		/// <summary>
		/// Three frames come from the widget frame. The length label frame spans the plot width but
		/// the full padded height. The plots start below the ruler row. The bottom ruler sits
		/// directly under the plots and is one row high.
		/// </summary>
		public void _layout(rectangle _frame)
		{
			// provide some internal padding: e.g. length labels might justify away from the edge of the widget frame, but will always be placed deliberately using _frame
			var frame = _frame.Inset(Presentation.Current.MarginHalf, 0);

			var plotFrame = _frame.Inset(1.5 * Presentation.Current.RowHeight, 0);
			var lengthLabelFrame = new rectangle(plotFrame.Left, frame.Top, plotFrame.Width, frame.Height);
			plotsView.layout(rulerHeight + _frame.Top, plotFrame, _frame.Top);
			rulerView.lengthLabelLayoutView.stylesheet = stylesheet;
			rulerView.layout(lengthLabelFrame);
			plotsBottomRulerView.frame = new rectangle(plotFrame.Left, plotsView.Top + plotsView.requiredHeight, plotFrame.Width, bottomRulerAllowance);
		}


		public void draw(IGraphics g)
		{
			IG _g = IGInstance.current;
			// Without a controller there is no range or selection, so only the plots and the
			// bottom ruler are drawn.
			if(controller != null) {
				plotsView.drawSelectedRange(g, this);
				// The ruler is laid out during draw because it needs the current preselection,
				// selected marker and ruler screen x. With no ruler model, position 0 in world
				// units is used.
				rulerView.layoutDuringDraw(_g, xSpan, controller?.Preselection, controller?.selectedMarker as ISelectableController, controller.designViewController.notation, toScreenCoordinates(rulerView.rulerModel?.position.ValueInDefaultUnits ?? 0.0), controller.enableRulerLabels);
				if(controller.enableRulerLabels) {
					rulerView.draw(g);
				}
			}
			plotsView.draw(_g, g);
			plotsBottomRulerView.draw(g, this);
		}

		internal BindableLabelController _getMarkerAtLocation(Vector location)
		{
			var ret = MarkerUtils.getMarkerAtLocation(rulerView.getPositionMarkers(), location);
			return ret;
		}

		public double toScreenCoordinates(double worldX)
		{
			var renderFrame = plotsView.frame;
			return toScreenCoordinates(worldX, xMin, xSpan, renderFrame);
		}

		private static double toScreenCoordinates(double worldX, double xMin, double xSpan, rectangle renderFrame)
		{
			// For example, with xMin 0, xSpan 10, frame left 20 and width 200, worldX 2.5 maps to
			// 0.25 * 200 + 20 = 70. An xSpan of 0 produces an infinite or NaN result.
			var screenX = (worldX - xMin) / xSpan * renderFrame.Width + renderFrame.Left;
			return screenX;
		}

		public double getXWorldCoordinate(double screenX)
		{
			var renderFrame = plotsView.frame;
			// This is the inverse of toScreenCoordinates. Continuing the example, screen 70 gives
			// (70 - 20) / 200 * 10 + 0 = 2.5.
			var worldX = (screenX - renderFrame.Left) / renderFrame.Width * xSpan + xMin;
			return worldX;
		}

		public void fitToHeight(double height) {
			// The plots receive what remains after removing the ruler row, the bottom ruler's row
			// and two margins.
			plotsView.fitToHeight(height - rulerHeight - Presentation.Current.RowHeight- 2 * Presentation.Current.Margin);
		}
	}
}

namespace ixsavo.view.design.plot {

	using App = jalrofen.app.App;
	using Presentation = jalrofen.app.Presentation;

	using jalrofen.drawing;
	using System;
	using jalrofen.view;
	using ixsavo.view.beam;
	using ixsavo.view.design.controller;
	using ixsavo.view.design.editor;
	using ixsavo.view.min.diagrams;
	using ixsavo.view.min.plot;
	using ixsavo.view.design.ruler;
	using jalrofen.apps.nls;
	using jalrofen.config;

	/// <summary>
	/// Compact diagram widget with its own interaction controller and a round button that opens the
	/// full results page named by the helper.
	/// </summary>
	internal abstract class DiagramView : DesignDiagramsView
	{
		private RoundRectangleButtonUIViewEx openButton;

		public BeamDesignViewController designController { get; set; }
		public bool isReadOnly { get; set; }

		protected DiagramViewHelper helper;

		public override void create()
		{
			// Ruler labels are disabled and the ruler works in length units. Numpad sync is
			// delegated to the design controller's input focus controller.
			controller =  new DiagramsInteractionController() {
				designViewController = this.designController,
				view = new DiagramsView(),
				rulerController = new RulerController() {
					unitSemantic = "length",
				},
				syncNumpadWithTouchUpdate = () => designController.inputFocusController.syncNumpadWithTouchUpdate(),
				enableRulerLabels = false
			};
			controller.wireUp();

			// helper is not assigned in this class and is used immediately, so it must be set
			// before create runs. Its group is read only after helper.create.
			helper.create();
			controller.view.plotsView.plotViewsLayout = helper.group.getPlotLayout(0);

			base.create();

			openButton = new RoundRectangleButtonUIViewEx
			{
				Caption = "\uF054"
			};

			addSubviews(openButton);
		}

		public override void style()
		{
			base.style();
			var theme = Presentation.Current.lightThemeAlpha;
			controller.view.stylesheet = BeamViewStyles.editable;
			helper.style();
			IconButtonUtils.style(openButton, theme);
		}

		public override void wireEvents()
		{
			base.wireEvents();
			// Focus is cleared even in read-only mode. Only navigation to the results page is
			// skipped.
			openButton.Action = (_arg) => {
				jalrofen.utils.UIFrameworkUtils.clearAllFocus();
				if (isReadOnly) {
					return;
				}
				designController.displayResultsPage(helper.resultsPageName);
			};
		}

		public override void unwireEvents()
		{
			base.unwireEvents();
			openButton.Action = null;
		}

		public override void LayoutSubviews()
		{
			base.LayoutSubviews();
			var extent = frame.OfSameSize();
			var openButtonSide = Presentation.Current.RowHeight;
			// The button is a square one row high, placed ButtonScreenMargin in from the right
			// edge and centred vertically. For example, height 100 and side 40 give y = 30.
			openButton.frame = rectangle.atLocationWithSize((extent.Width - Presentation.Current.ButtonScreenMargin - openButtonSide, 0.5 * (extent.Height - openButtonSide)), (openButtonSide, openButtonSide));
			openButton.radiusFraction = 0.5;
			openButton.hidden = isReadOnly;
		}

		public override Vector getMinimumSize() {
			// Only height is constrained: the diagram height plus the spacing between diagrams.
			return new Vector(0, ixsavo.view.app.IxsavoPresentation.diagramHeight +
				ixsavo.view.app.IxsavoPresentation.diagramSpacing);
		}

		public override void paint(IGraphics g) {
			base.paint(g);
			helper.maybeRenderCheckIcon(g, this.frame.OfSameSize(), App.Current.isPlus);
		}

		internal void receiveProps(diagrams_update update)
		{
			// The range runs from 0 to the beam length. The ruler model and helper are updated
			// before invalidate, so the redraw sees the new data.
			controller.setRange(0, update.beamLength);
			controller.rulerController.initModel(designController.rulerModel);
			helper.receiveProps(update);
			invalidate();
		}

		internal void receiveProps(horizontal_pointer_results? update)
		{
			// Pointer results go only to the helper and leave the x range and ruler untouched.
			helper.receiveProps(update);
			invalidate();
		}

	}
}
