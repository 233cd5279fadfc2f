/*
 * Builds and lays out a scrolling beam design editor, a long stack of cards, input lists, a beam
 * view, result diagrams and result cards. create() builds the child views once, and which ones
 * exist depends on the read-only and frame-beam flags and on the app's isPremium and isPlus tiers.
 * Views that are not built stay null and are filtered out or skipped with null checks.
 * LayoutSubviews sets each view's visibility from the solver's output flags, then picks a
 * single-column or multi-column layout by frame width. The layout keeps the scroll position steady
 * when the support and load lists change height. The receive methods pass controller updates down
 * to the matching children and relayout when sizes may change; controller and the bool flags must
 * be set before create() because their values are copied into the children there.
 */
using System;
using System.Linq;
using Android.Content;
using Android.Util;
using Android.Views;
using jalrofen.app;
using jalrofen.drawing;
using jalrofen.utils;
using jalrofen.vectors;
using jalrofen.view;
using ixsavo.limitchecks;
using ixsavo.model.calculation;
using ixsavo.model.design;
using ixsavo.model.limits;
using ixsavo.model.plots;
using ixsavo.model.solver;
using ixsavo.view.design.cards;
using ixsavo.view.design.controller;
using static jalrofen.util.collections.SystemCollectionsExtensions;
using static jalrofen.utils.MathUtils;

namespace ixsavo.view.design.editor
{
	/// <summary>
	/// Scroll container for the whole design screen, which owns every card, list and diagram view
	/// and positions them itself.
	/// </summary>
	class DesignContentScrollView : jalrofen.view.PortableVerticalScrollView
	{
		/// <summary>
		/// When false, LayoutSubviews never picks the multi-column layout, whatever the frame
		/// width.
		/// </summary>
		public bool allowResponsive { get; set; } = true;

		/// <summary>
		/// Read in create() to wire up every child, and in LayoutSubviews for the solver state, so
		/// it must be set before either runs.
		/// </summary>
		public BeamDesignViewController controller { get; set; }

		/// <summary>
		/// Null unless the screen is read-only or the app is premium, as decided in create().
		/// </summary>
		public AnnotationsView maybeAnnotationsView { get; set; }
		/// <summary>
		/// Both stress plots exist only for premium users and flank the cross-section editor in
		/// both layouts.
		/// </summary>
		ixsavo.view.design.shapeeditor.BendingStressPlotView bendingStressPlot;
		ixsavo.view.design.shapeeditor.ShearStressPlotView shearStressPlot;
		/// <summary>
		/// Built only for non-plus users, so it is never present at the same time as the plus-only
		/// notes view.
		/// </summary>
		ixsavo.view.components.UpgradePlacementView maybePlacement;

		ixsavo.view.design.messageview.MessageView messageView { get; set; }
		public ixsavo.view.design.materialcard.MaterialCard materialCard { get; set; }
		public ixsavo.view.design.geometrycard.GeometryCardView geometryCardView { get; set; }
		public ixsavo.view.design.shapeeditor.CrossSectionEditCard crossSectionEditCard { get; set; }
		ShearCard shearCard { get; set; }
		ixsavo.view.design.cards.ShearResultsCard shearResultsCard { get; set; }
		FlexureCard flexureCard { get; set; }
		ixsavo.view.design.cards.FlexureResultsCard flexureResultsCard { get; set; }
		TensionCard tensionCard { get; set; }
		ixsavo.view.design.cards.TensionResultsCard tensionResultsCard { get; set; }
		CompressionCard compressionCard { get; set; }
		ixsavo.view.design.cards.CompressionResultsCard compressionResultsCard { get; set; }
		BeamCard beamCard { get; set; }
		DeflectionCard deflectionCard { get; set; }
		ixsavo.view.design.loadlist.SupportListView supportListView { get; set; }
		ixsavo.view.design.loadlist.LoadListView loadListView { get; set; }
		public DesignBeamView designBeamView { get; set; }
		ixsavo.view.design.diagrams.ShearDiagramView shearDiagramView { get; set; }
		ixsavo.view.design.diagrams.TensileForceDiagramView tensileForceDiagramView { get; set; }
		ixsavo.view.design.diagrams.CompressiveForceDiagramView compressiveForceDiagramView { get; set; }
		ixsavo.view.design.diagrams.MomentDiagramView momentDiagramView { get; set; }
		ixsavo.view.design.diagrams.SlopeDiagramView slopeDiagramView { get; set; }
		ixsavo.view.design.diagrams.DeflectionDiagramView deflectionDiagramView { get; set; }
		ixsavo.view.design.diagrams.AxialDisplacementDiagramView axialDisplacementDiagramView { get; set; }
		ixsavo.view.design.diagrams.ShearStressDiagramView shearStressDiagramView { get; set; }
		ixsavo.view.design.diagrams.TopBendingStressDiagramView topBendingStressDiagramView { get; set; }
		ixsavo.view.design.diagrams.BottomBendingStressDiagramView bottomBendingStressDiagramView { get; set; }
		public NotesView maybeNotesView { get; set; }
		DisclaimerView disclaimerView { get; set; }

		/// <summary>
		/// Copied into the children when create() runs, so a later change does not reach them; only
		/// the notes visibility in LayoutSubviews reads it again.
		/// </summary>
		public bool isReadOnly
		{ get; set; }

		public bool isFrameBeam
		{ get; set; }

		/// <summary>
		/// When true, create() builds no disclaimer view.
		/// </summary>
		public bool isEmbeddedFrameBeam
		{ get; set; }

		public override void create()
		{
			base.create();
			nativeInit(nativeView.disableScrollsToTop);
			adjustForKeyboard = true;

			// Annotations are offered either for viewing a read-only design or to premium users.
			if (isReadOnly || App.Current.isPremium)
			{
				maybeAnnotationsView = new()
				{
					focusContext = focusContext,
					controller = controller
				};
			}

			materialCard = new()
			{
				focusContext = focusContext,
				controller = controller,
				isReadOnly = isReadOnly,
			};
			geometryCardView = new()
			{
				focusContext = focusContext,
				controller = controller,
				isReadOnly = isReadOnly,
			};
			// The cross-section editor is always built but is editable only for premium users who
			// are not in read-only mode.
			crossSectionEditCard = new()
			{
				focusContext = focusContext,
				designViewController = controller,
				isReadOnly = isReadOnly || !App.Current.isPremium,
			};
			if (App.Current.isPremium)
			{
				bendingStressPlot = new();
				shearStressPlot = new();
			}

			// The beam card is built for every tier, so layout code touches it without a null
			// check.
			beamCard = new()
			{
				focusContext = focusContext,
				controller = controller,
				isReadOnly = isReadOnly,
				isFrameBeam = isFrameBeam
			};
			// The design check cards are plus-only. Unlike the others, the deflection card does
			// not receive isFrameBeam; LayoutSubviews hides it for frame beams instead.
			if (App.Current.isPlus)
			{
				shearCard = new()
				{
					focusContext = focusContext,
					controller = controller,
					isReadOnly = isReadOnly,
					isFrameBeam = isFrameBeam
				};
				flexureCard = new()
				{
					focusContext = focusContext,
					controller = controller,
					isReadOnly = isReadOnly,
					isFrameBeam = isFrameBeam
				};
				tensionCard = new()
				{
					focusContext = focusContext,
					controller = controller,
					isReadOnly = isReadOnly,
					isFrameBeam = isFrameBeam
				};
				compressionCard = new()
				{
					focusContext = focusContext,
					controller = controller,
					isReadOnly = isReadOnly,
					isFrameBeam = isFrameBeam
				};
				deflectionCard = new()
				{
					focusContext = focusContext,
					controller = controller,
					isReadOnly = isReadOnly
				};
			}

			// Result cards share the plus-only gate, so each one exists exactly when its matching
			// design card does.
			if (App.Current.isPlus)
			{
				shearResultsCard = new()
				{
					focusContext = focusContext,
					controller = controller
				};

				flexureResultsCard = new()
				{
					focusContext = focusContext,
					controller = controller
				};

				tensionResultsCard = new()
				{
					focusContext = focusContext,
					controller = controller
				};
				compressionResultsCard = new()
				{
					focusContext = focusContext,
					controller = controller
				};
			}

			// Both inline lists and the beam view are always built; the scroll-offset correction
			// in both layouts reads their frames.
			supportListView = new()
			{
				designViewController = controller,
				isReadOnly = isReadOnly
			};
			loadListView = new()
			{
				designViewController = controller,
				isReadOnly = isReadOnly
			};

			designBeamView = new()
			{
				focusContext = focusContext,
				designViewController = controller
			};

			// Starts hidden; LayoutSubviews shows it only once onUpdateViewModel has given it a
			// view model.
			messageView = new()
			{
				hidden = true
			};

			shearDiagramView = new()
			{
				focusContext = focusContext,
				designController = controller,
				isReadOnly = isReadOnly
			};
			// Tensile diagram needs premium, while the compressive diagram below needs only plus,
			// so either one may exist without the other.
			if (App.Current.isPremium)
			{
				tensileForceDiagramView = new()
				{
					focusContext = focusContext,
					designController = controller,
					isReadOnly = isReadOnly
				};
			}

			if (App.Current.isPlus)
			{
				compressiveForceDiagramView = new()
				{
					focusContext = focusContext,
					designController = controller,
					isReadOnly = isReadOnly
				};
			}

			// Moment, slope and deflection diagrams are built for every tier, so LayoutSubviews
			// sets them without null checks.
			momentDiagramView = new()
			{
				focusContext = focusContext,
				designController = controller,
				isReadOnly = isReadOnly
			};
			slopeDiagramView = new()
			{
				focusContext = focusContext,
				designController = controller,
				isReadOnly = isReadOnly
			};
			deflectionDiagramView = new()
			{
				focusContext = focusContext,
				designController = controller,
				isReadOnly = isReadOnly
			};
			if (App.Current.isPremium)
			{
				axialDisplacementDiagramView = new()
				{
					focusContext = focusContext,
					designController = controller,
					isReadOnly = isReadOnly
				};
			}
			// The three stress diagrams are premium-only and are shown or hidden together in
			// LayoutSubviews.
			if (App.Current.isPremium) {
				shearStressDiagramView = new()
				{
					focusContext = focusContext,
					designController = controller,
					isReadOnly = isReadOnly
				};
				topBendingStressDiagramView = new()
				{
					focusContext = focusContext,
					designController = controller,
					isReadOnly = isReadOnly
				};
				bottomBendingStressDiagramView = new()
				{
					focusContext = focusContext,
					designController = controller,
					isReadOnly = isReadOnly
				};
			}

			// Placement view and notes view have opposite gates on isPlus, so exactly one of the
			// two is built.
			if (!App.Current.isPlus)
			{
				maybePlacement = new();
			}

			if (App.Current.isPlus)
			{
				maybeNotesView = new()
				{
					focusContext = focusContext,
					controller = controller,
				};
			}

			if (!isEmbeddedFrameBeam)
			{
				disclaimerView = new DisclaimerView();
			}

			// notNull drops every view the tier checks above left unbuilt. Example: on a free tier
			// with no annotations, all plus and premium views are removed and only the
			// always-built views plus maybePlacement and the disclaimer are added.
			addSubviews(new IPortableView[] {
				maybeAnnotationsView,
				materialCard,
				geometryCardView,
				shearCard,
				shearResultsCard,
				flexureCard,
				flexureResultsCard,
				tensionCard,
				tensionResultsCard,
				compressionCard,
				compressionResultsCard,
				beamCard,
				deflectionCard,
				crossSectionEditCard,
				bendingStressPlot,
				shearStressPlot,

				supportListView,
				loadListView,
				designBeamView,

				messageView,
				shearDiagramView,
				tensileForceDiagramView,
				compressiveForceDiagramView,
				momentDiagramView,
				slopeDiagramView,
				deflectionDiagramView,
				axialDisplacementDiagramView,
				shearStressDiagramView,
				topBendingStressDiagramView,
				bottomBendingStressDiagramView,

				maybeNotesView,
				disclaimerView,
				maybePlacement
			}.notNull().toArray());
		}

		/// <summary>
		/// Content height from the previous multi-column layout, used to delay any shrink of the
		/// scroll content by one pass.
		/// </summary>
		double _lastContentHeight = 0;

		/// <summary>
		/// Recomputes visibility and column mode on every layout pass, then hands off to one of the
		/// two layout methods.
		/// </summary>
		public override void LayoutSubviews()
		{
			base.LayoutSubviews();
			var full = controller.state.full;
			// Example: with allowResponsive true and a frame wider than wideFrameBreakpoint,
			// multiColumnActive is true. multiColumnEnabled also needs isPlus and only controls
			// separator drawing.
			bool multiColumnActive = allowResponsive && frame.Width > Presentation.Current.wideFrameBreakpoint;
			bool multiColumnEnabled = multiColumnActive && App.Current.isPlus;

			// Each diagram is hidden when there are no full solver results or when its own output
			// flag is off.
			shearDiagramView.hidden = !full.HasValue || !full.Value.outputFlags.displayShear;
			shearDiagramView.isMultiColumn = multiColumnActive;
			shearDiagramView.drawSeparator = multiColumnEnabled;

			momentDiagramView.hidden = !full.HasValue || !full.Value.outputFlags.displayMoment;
			momentDiagramView.isMultiColumn = multiColumnActive;
			momentDiagramView.drawSeparator = multiColumnEnabled;
			slopeDiagramView.hidden = !full.HasValue || !full.Value.outputFlags.displaySlopeResults;
			slopeDiagramView.isMultiColumn = multiColumnActive;
			deflectionDiagramView.hidden = !full.HasValue || !full.Value.outputFlags.displayDeflectionResults;
			deflectionDiagramView.isMultiColumn = multiColumnActive;
			deflectionDiagramView.drawSeparator = multiColumnEnabled;
			if (axialDisplacementDiagramView != null)
			{
				// Axial displacement needs both the deflection flag and the horizontal deflection
				// flag.
				axialDisplacementDiagramView.hidden = !full.HasValue || !full.Value.outputFlags.displayDeflectionResults || !full.Value.outputFlags.displayHorizontalDeflection;
				axialDisplacementDiagramView.isMultiColumn = multiColumnActive;
			}
			if (shearStressDiagramView != null) {
				// Stress diagrams need the shear-and-moment flag and also stress plot data
				// (max_stress_plots_h) to be present.
				shearStressDiagramView.hidden = !full.HasValue || !full.Value.outputFlags.displayShearAndMomentResults || !full.Value.max_stress_plots_h.HasValue;
				shearStressDiagramView.isMultiColumn = multiColumnActive;
			}
			if (topBendingStressDiagramView != null) {
				topBendingStressDiagramView.hidden = !full.HasValue || !full.Value.outputFlags.displayShearAndMomentResults || !full.Value.max_stress_plots_h.HasValue;
				topBendingStressDiagramView.isMultiColumn = multiColumnActive;
			}
			if (bottomBendingStressDiagramView != null) {
				bottomBendingStressDiagramView.hidden = !full.HasValue || !full.Value.outputFlags.displayShearAndMomentResults || !full.Value.max_stress_plots_h.HasValue;
				bottomBendingStressDiagramView.isMultiColumn = multiColumnActive;
			}
			if (tensileForceDiagramView != null)
			{
				tensileForceDiagramView.hidden = !full.HasValue || !full.Value.outputFlags.displayTensile;
				tensileForceDiagramView.isMultiColumn = multiColumnActive;
				tensileForceDiagramView.drawSeparator = multiColumnEnabled;
			}
			if (compressiveForceDiagramView != null)
			{
				// Compressive diagram follows displayTensile, the same flag as the tensile diagram
				// and the tension and compression cards.
				compressiveForceDiagramView.hidden = !full.HasValue || !full.Value.outputFlags.displayTensile;
				compressiveForceDiagramView.isMultiColumn = multiColumnActive;
				compressiveForceDiagramView.drawSeparator = multiColumnEnabled;
			}

			var message = messageView.viewModel;
			// Visibility follows whether onUpdateViewModel or maybeUpdateMessageView produced a
			// view model.
			messageView.hidden = message == null;

			if (maybeNotesView != null)
			{
				// Notes stay visible when editing even if empty; they are hidden only in read-only
				// mode with blank or missing notes.
				maybeNotesView.hidden = isReadOnly && string.IsNullOrWhiteSpace(controller.model.design?.notes);
			}

			if (maybePlacement != null)
			{
				// Margins are measured in row heights so spacing scales with the presentation
				// settings.
				maybePlacement.margin = new()
				{
					top = 2 * Presentation.Current.RowHeight,
					bottom = .5 * Presentation.Current.RowHeight
				};
			}

			if (maybeNotesView != null)
			{
				maybeNotesView.margin = new()
				{
					top = Presentation.Current.RowHeight
				};
			}

			if (disclaimerView != null)
			{
				disclaimerView.margin = new()
				{
					top = Presentation.Current.RowHeight,
					bottom = Presentation.Current.RowHeight
				};
			}

			designBeamView.isMultiColumn = multiColumnActive;
			loadListView.isMultiColumn = multiColumnActive;
			supportListView.isMultiColumn = multiColumnActive;
			beamCard.isMultiColumn = multiColumnActive;
			// Beam card draws its separator only in the single-column layout.
			beamCard.drawSeparator = !multiColumnActive;

			if (deflectionCard != null)
			{
				// Cards stacked in one column get half a row of top spacing; in multi-column they
				// sit in a row with their diagrams, so the margin is zero.
				deflectionCard.margin = new()
				{
					top = multiColumnActive ? 0 : 0.5 * Presentation.Current.RowHeight,
				};
				deflectionCard.isMultiColumn = multiColumnActive;
				// Deflection card is also always hidden for frame beams, even with results
				// present.
				deflectionCard.hidden = isFrameBeam || !full.HasValue || !full.Value.outputFlags.displayDeflectionResults;
			}
			if (tensionCard != null)
			{
				tensionCard.margin = new()
				{
					top = multiColumnActive ? 0 : 0.5 * Presentation.Current.RowHeight,
				};
				tensionCard.isMultiColumn = multiColumnActive;
				tensionCard.hidden = !full.HasValue || !full.Value.outputFlags.displayTensile;
			}
			if (tensionResultsCard != null)
			{
				tensionResultsCard.isMultiColumn = multiColumnActive;
			}
			if (compressionCard != null)
			{
				compressionCard.margin = new()
				{
					top = multiColumnActive ? 0 : 0.5 * Presentation.Current.RowHeight,
				};
				compressionCard.isMultiColumn = multiColumnActive;
				compressionCard.hidden = !full.HasValue || !full.Value.outputFlags.displayTensile;
			}
			if (compressionResultsCard != null)
			{
				compressionResultsCard.isMultiColumn = multiColumnActive;
			}
			if (flexureCard != null)
			{
				flexureCard.hidden = !full.HasValue || !full.Value.outputFlags.displayMoment;
				flexureCard.margin = new()
				{
					top = multiColumnActive ? 0 : 0.5 * Presentation.Current.RowHeight,
				};
				flexureCard.isMultiColumn = multiColumnActive;
				if (flexureResultsCard != null)
				{
					flexureResultsCard.isMultiColumn = multiColumnActive;
				}
			}
			if (shearCard != null)
			{
				shearCard.hidden = !full.HasValue || !full.Value.outputFlags.displayShear;
				shearCard.isMultiColumn = multiColumnActive;
			}
			if (shearResultsCard != null)
			{
				shearResultsCard.isMultiColumn = multiColumnActive;
			}
			messageView.margin = new()
			{
				bottom = Presentation.Current.Margin
			};

			// The column mode chosen above decides the layout, so visibility and margins must be
			// set before this point.
			if (multiColumnActive)
			{
				layoutMultiColumnView();
			}
			else
			{
				layoutMobileView();
			}
		}

		/// <summary>
		/// Single-column layout with three stacked sections: title cards, the shape editor row,
		/// then everything else, all at full render width.
		/// </summary>
		void layoutMobileView() {
			var frame = renderFrame;
			designBeamView.layoutWidth = frame.Width;

			// Old positions are captured before restacking so the scroll offset can be corrected
			// afterwards.
			var oldDesignBeamViewTop = designBeamView.frame.Top;
			var oldSupportListHeight = supportListView.frame.Height;
			var oldLoadListHeight = loadListView.frame.Height;

			// Height is 75% of width, bounded to between 6 and 8 row heights. Example with
			// RowHeight 40: width 360 gives 270; width 600 gives 450, which is capped at 320.
			var shapeEditHeight = Math.Round(
				Math.Min(
					Math.Max(
						0.75 * frame.Width,
						6 * Presentation.Current.RowHeight
					),
					8 * Presentation.Current.RowHeight
				)
			);
			if (crossSectionEditCard != null)
			{
				crossSectionEditCard.hidden = !controller.displayShapeEditor;
				// Only the height is given; the width component passed is zero.
				crossSectionEditCard.desiredSize = (0, shapeEditHeight);
			}
			if (shearStressPlot != null)
			{
				shearStressPlot.desiredSize = (0, shapeEditHeight);
			}
			if (bendingStressPlot != null) {
				bendingStressPlot.desiredSize = (0, shapeEditHeight);
			}

			var topY = frame.A.Y;
			var singleMaterialSize = VerticalStackLayout.layout(new IPortableView[]
			{
				maybeAnnotationsView,
				materialCard,
				geometryCardView,
			}, (frame.A.X, topY), frame.Width, 0);
			topY += singleMaterialSize.Y;

			var plotPadding = Presentation.Current.TinyMargin;
			// Side plots take 15% of the width but at least 1.25 row heights, and the editor gets
			// what is left after both plots and padding. Example: width 360, RowHeight 40 gives
			// plots of 54 and an editor of 252 minus twice the padding.
			var plotWidth = (int)Math.Max(0.15 * frame.Width, 1.25 * Presentation.Current.RowHeight);
			var editWidth = frame.Width - 2 * plotWidth - 2 * plotPadding;

			var x1 = frame.Left + plotPadding;
			var x2 = x1 + plotWidth;
			var x3 = x2 + editWidth;

			// One row of three columns: shear stress plot on the left, editor in the middle,
			// bending stress plot on the right. The call returns the row height.
			var hasShapeEditorLayout = VerticalStackLayout.layout(new (IPortableView[], IPortableView[], IPortableView[])[]
			{
				(
					new IPortableView[] { shearStressPlot },
					new IPortableView[] { crossSectionEditCard },
					new IPortableView[] { bendingStressPlot }
				)
			}, topY, (x1, plotWidth), (x2, editWidth), (x3, plotWidth), 0, false);
			topY += hasShapeEditorLayout;

			var bodySize = VerticalStackLayout.layout(new IPortableView[] {
				beamCard,
				supportListView,
				loadListView,
				designBeamView,

				messageView,
				shearCard,
				shearDiagramView,
				shearStressDiagramView,
				shearResultsCard,
				flexureCard,
				momentDiagramView,
				topBendingStressDiagramView,
				bottomBendingStressDiagramView,
				flexureResultsCard,
				slopeDiagramView,
				deflectionCard,
				deflectionDiagramView,
				axialDisplacementDiagramView,
				tensionCard,
				tensileForceDiagramView,
				tensionResultsCard,
				compressionCard,
				compressiveForceDiagramView,
				compressionResultsCard,

				maybeNotesView,
				maybePlacement,
				disclaimerView
			}, (frame.A.X, topY), frame.Width, 0);


			// Content height must add the same sections stacked above plus vertical padding, or
			// the bottom views become unreachable by scrolling.
			contentSize = Vector.ofValues(new [] {this.frame.Width, singleMaterialSize.Y + hasShapeEditorLayout + bodySize.Y + padding.Vertical });

			// True while the old top of the beam view was above the bottom of the visible area, in
			// other words the user has not scrolled past it.
			var isStillActive = oldDesignBeamViewTop - nativeView.contentOffset.Y < this.frame.Height;
			var newLoadListHeight = loadListView.frame.Height;
			var newSupportListHeight = supportListView.frame.Height;

			// Heights are compared as ints so sub-pixel changes do not move the scroll. Example:
			// lists grow by 60, the beam view moves from 500 to 560, and the offset moves from 200
			// to 260, so the beam view stays still on screen.
			if (isStillActive && layoutInitialized && (int)(oldLoadListHeight + oldSupportListHeight) != (int)(newLoadListHeight + newSupportListHeight)) {
				var deltaY = designBeamView.frame.Top - oldDesignBeamViewTop;
				nativeView.SetContentOffset(Vector.ofValues(new[] { 0.0, nativeView.contentOffset.Y + deltaY }), false, false);
			}

			// Scroll correction is skipped until the load list reports it is initialized, so the
			// first fill of the lists does not move the scroll position.
			if (loadListView.initialized) {
				layoutInitialized = true;
			}
		}

		/// <summary>
		/// Shared by both layout methods; once set it is never cleared.
		/// </summary>
		bool layoutInitialized = false;

		void layoutMultiColumnView() {
			var frame = this.frame.OfSameSize();
			var renderFrame = this.renderFrame;
			var oldDesignBeamViewTop = designBeamView.frame.Top;
			// Beam card and lists share one row in this layout, so the row's height is the largest
			// of the three, truncated to int for comparison.
			var oldListHeight = (int)Math.Max(loadListView.frame.Height, supportListView.frame.Height);
			var oldBeamCardHeight = (int)Math.Max(oldListHeight, beamCard.frame.Height);

			var x1 = Math.Round(renderFrame.A.X);
			var cardPadding = 0.5 * Presentation.Current.RowHeight;
			var topY = renderFrame.A.Y;
			// Title and footer panes use a centered column plotDim wide. Example: width 1200 with
			// a 768 breakpoint gives plotDim 768 and 216 of spacing on each side.
			var plotDim = Math.Round(Math.Min(frame.Width, Presentation.Current.mediumScreenBreakpoint));
			var plotSpacing = Math.Round(0.5 * (renderFrame.Width - plotDim));
			// Editor height is the smaller of 45% of frame height and plotDim, passed to clamp
			// with 6 and 9 row heights as its bounds.
			var shapeEditHeight = Math.Round(
				clamp(
				Math.Min(0.45 * frame.Height, plotDim),
				6 * Presentation.Current.RowHeight,
				9 * Presentation.Current.RowHeight
				)
			);
			if (crossSectionEditCard != null)
			{
				crossSectionEditCard.hidden = !controller.displayShapeEditor;
				crossSectionEditCard.desiredSize = (0, shapeEditHeight);
			}
			if (shearStressPlot != null)
			{
				shearStressPlot.hidden = !controller.displayShapeEditor;
				shearStressPlot.desiredSize = (0, shapeEditHeight);
			}
			if (bendingStressPlot != null)
			{
				bendingStressPlot.hidden = !controller.displayShapeEditor;
				bendingStressPlot.desiredSize = (0, shapeEditHeight);
			}

			// The first slot of each tuple is the centered plotDim column; the two empty side
			// slots get plotSpacing widths on the left and right.
			var titlePaneSize = VerticalStackLayout.layout(new (IPortableView[], IPortableView[], IPortableView[])[]
			{
				(
					new IPortableView[] { maybeAnnotationsView },
					new IPortableView[0],
					new IPortableView[0]
				),
				(
					new IPortableView[] { materialCard, geometryCardView },
					new IPortableView[0],
					new IPortableView[0]
				)
			}, topY, (x1 + plotSpacing, plotDim), (x1, plotSpacing), (x1 + plotSpacing + plotDim, plotSpacing), 0, false);
			topY += titlePaneSize;

			var plotPadding = 0.15 * renderFrame.Width;
			// Side plot width is 15% of render width passed to clamp with 1.25 and 5 row heights
			// as bounds. The editor is never wider than its height, and editOffsetX centers the
			// three-column group.
			var plotWidth = (int)clamp(plotPadding, 1.25 * Presentation.Current.RowHeight, 5 * Presentation.Current.RowHeight);
			var editWidth = Math.Min(shapeEditHeight, renderFrame.Width - 2 * plotWidth);
			var editOffsetX = (this.renderFrame.Width - editWidth - 2 * plotWidth) / 2.0;
			var x2 = this.renderFrame.Left + editOffsetX;
			var x3 = x2 + plotWidth;
			var x4 = x3 + editWidth;

			var shapeEditorPaneHeight = VerticalStackLayout.layout(new (IPortableView[], IPortableView[], IPortableView[])[]
			{
				(
					new IPortableView[] { shearStressPlot },
					new IPortableView[] { crossSectionEditCard },
					new IPortableView[] { bendingStressPlot }
				)
			}, topY, (x2, plotWidth), (x3, editWidth), (x4, plotWidth), 0, false);
			topY += shapeEditorPaneHeight;

			// Row-height gap before the input row; contentHeight below adds this gap and the one
			// after the beam view explicitly, so they must be kept in step.
			topY += Presentation.Current.RowHeight;

			// Input pane width is frame height plus 3 rows, at least 8 rows, but never wider than
			// the frame.
			var editWidth2 = Math.Min(
				Math.Max(frame.Height + 3 * Presentation.Current.RowHeight, 8 * Presentation.Current.RowHeight),
				frame.Width
			);
			var inputPaneOffstetX = Math.Round(0.5 * (renderFrame.Width - editWidth2));
			var x1Pad = Presentation.Current.RowHeight;
			var x2Pad = Math.Max(inputPaneOffstetX, 0.5 * Presentation.Current.RowHeight);
			// If the centering offset is smaller than half a row, the pane narrows by twice the
			// difference so the side margins stay at least half a row.
			var x3Pad = editWidth2 - (2 * (x2Pad - inputPaneOffstetX));

			// Usable width w = x3Pad - 2*x1Pad is split into w/4 for the beam card and 1.5w/4 for
			// each list, with x1Pad gaps. Example: x3Pad 880, RowHeight 40 gives w 800, widths
			// 200, 300 and 300, and total 880.
			var multiColumnInputHeight = VerticalStackLayout.layout(new (IPortableView[], IPortableView[], IPortableView[])[]
			{
				(
					new IPortableView[] { beamCard },
					new IPortableView[] { supportListView},
					new IPortableView[] { loadListView }
				)
			}, topY, (x1 + x2Pad, (x3Pad - (2 * x1Pad)) / 4), (x1 + x2Pad + ((x3Pad - (2 * x1Pad)) / 4) + x1Pad, ((x3Pad - (2 * x1Pad)) * (1.5 / 4))), (x1 + x2Pad + ((x3Pad - (2 * x1Pad)) * (2.5 / 4)) + (2 * x1Pad), ((x3Pad - (2 * x1Pad)) * (1.5 / 4))), 0, true);
			topY += multiColumnInputHeight;

			// Layout width is set before stacking so the beam view sizes itself to the input pane
			// width.
			designBeamView.layoutWidth = editWidth2;
			var designBeamViewHeight = VerticalStackLayout.layout(new (IPortableView[], IPortableView[], IPortableView[])[]
			{
				(
					new IPortableView[0],
					new IPortableView[] { designBeamView },
					new IPortableView[0]
				)
			}, topY, (x1, inputPaneOffstetX), (x1 + inputPaneOffstetX, editWidth2), (0, 0), 0, false);
			topY += designBeamViewHeight;

			topY += Presentation.Current.RowHeight;

			// Fixed pixel widths that bound the design and result cards in the output pane.
			var wideCardWidth = 175;
			var cardWidth2 = 225;
			var outputPanePadding = Math.Round(0.05 * renderFrame.Width);
			var masterEditWidth = frame.Width - (2 * wideCardWidth) - 2 * outputPanePadding;
			// Narrow screens use the standard margin at the sides in place of 5% padding.
			var outputPaneOffsetX = masterEditWidth < Presentation.Current.smallScreenBreakpoint ? Presentation.Current.Margin : outputPanePadding;
			// Non-plus users have no design or result cards, so the side columns take the input
			// pane offset width and the diagrams column stays centered under the input pane.
			var outputPaneDesignCardWidth = App.Current.isPlus
				? (masterEditWidth < Presentation.Current.smallScreenBreakpoint ? wideCardWidth : Math.Round(clamp(0.22 * renderFrame.Width, wideCardWidth, cardWidth2))) : inputPaneOffstetX;
			// Diagram column width is whatever remains after two card columns, two card gaps and
			// both side offsets.
			var outputPaneExtraWidth = Math.Round(renderFrame.Width - outputPaneDesignCardWidth - outputPaneDesignCardWidth - (2 * cardPadding) - (2 * outputPaneOffsetX));
			var x5 = x1 + outputPaneOffsetX;
			var x6 = x5 + outputPaneDesignCardWidth + cardPadding;
			var x7 = x6 + outputPaneExtraWidth + cardPadding;

			// Each tuple is one output row. The first column argument places diagrams in the
			// middle at x6, the second places design cards at the left edge, and the third places
			// result cards at x7 on the right.
			var outputPaneHeight = VerticalStackLayout.layout(new (IPortableView[], IPortableView[], IPortableView[])[]
			{
				(
					new IPortableView[] { messageView },
					new IPortableView[0],
					new IPortableView[0]
				),
				(
					new IPortableView[] { shearDiagramView, shearStressDiagramView },
					new IPortableView[] { shearCard },
					new IPortableView[] { shearResultsCard }
				),
				(
					new IPortableView[] { momentDiagramView, topBendingStressDiagramView, bottomBendingStressDiagramView },
					new IPortableView[] { flexureCard },
					new IPortableView[] { flexureResultsCard }
				),
				(
					new IPortableView[] { slopeDiagramView, deflectionDiagramView, axialDisplacementDiagramView },
					new IPortableView[] { deflectionCard },
					new IPortableView[0]
				),
				(
					new IPortableView[] { tensileForceDiagramView },
					new IPortableView[] { tensionCard },
					new IPortableView[] { tensionResultsCard }
				),
				(
					new IPortableView[] { compressiveForceDiagramView },
					new IPortableView[] { compressionCard },
					new IPortableView[] { compressionResultsCard }
				)
			}, topY, (x6, outputPaneExtraWidth), (x1 + outputPaneOffsetX, outputPaneDesignCardWidth), (x7, outputPaneDesignCardWidth), 0, false);
			topY += outputPaneHeight;

			// Footer views use the centered plotDim column, moved right by cardPadding.
			var disclaimerHeight = VerticalStackLayout.layout(new (IPortableView[], IPortableView[], IPortableView[])[]
			{
				(
					new IPortableView[] { maybeNotesView, maybePlacement, disclaimerView },
					new IPortableView[0],
					new IPortableView[0]
				)
			}, topY, (x1 + plotSpacing + cardPadding, plotDim), (x1, plotSpacing), (x1 + plotSpacing + cardPadding + plotDim + cardPadding, plotSpacing), 0, false);

			// Sum of every pane height plus the two row-height gaps and padding, which must match
			// the steps that advanced topY.
			var contentHeight = titlePaneSize + shapeEditorPaneHeight + Presentation.Current.RowHeight + multiColumnInputHeight + designBeamViewHeight + Presentation.Current.RowHeight + outputPaneHeight + disclaimerHeight + padding.Vertical;
			// Content never shrinks in a single pass. Example: heights 1000 and then 800 give a
			// content size of 1000 and then 800 only on the following layout.
			contentSize = Vector.ofValues(new[] { this.frame.Width, Math.Max(contentHeight, _lastContentHeight) });
			_lastContentHeight = contentHeight;

			var isStillActive = oldDesignBeamViewTop - (nativeView.contentOffset.Y) < this.frame.Height;
			var newListHeight = (int)Math.Max(loadListView.frame.Height, supportListView.frame.Height);
			var newBeamCardHeight = (int)Math.Max(newListHeight, beamCard.frame.Height);

			// Same scroll correction as the single-column layout, triggered by a change in the
			// shared beam card and list row height.
			if (isStillActive && layoutInitialized && oldBeamCardHeight != newBeamCardHeight) {
				var deltaY = designBeamView.frame.Top - oldDesignBeamViewTop;
				nativeView.SetContentOffset(Vector.ofValues(new[] { 0.0, nativeView.contentOffset.Y + deltaY }), false, false);
			}

			if (loadListView.initialized)
			{
				layoutInitialized = true;
			}
		}

		/// <summary>
		/// Output flags the message view model was last built from, letting maybeUpdateMessageView
		/// skip unchanged rebuilds.
		/// </summary>
		solver_output_flags? oldProps;
		/// <summary>
		/// Always rebuilds the message view model from the current flags and records them.
		/// </summary>
		public override void onUpdateViewModel()
		{
			base.onUpdateViewModel();
			var props = controller.state.full?.outputFlags;

			// No full results means no message, which makes LayoutSubviews hide the message view.
			messageView.viewModel = props == null ? null
				: min.labels.OutputMessageLabels.generateViewModel(controller.userContext, props.Value);

			oldProps = props;
		}
		public void maybeUpdateMessageView()
		{
			var props = controller.state.full?.outputFlags;
			// GetValueOrDefault makes a missing value compare as the default flags struct, so the
			// early return triggers whenever both defaulted values are equal.
			if(oldProps.GetValueOrDefault().Equals(props.GetValueOrDefault()))
			{
				return;
			}

			messageView.viewModel = props == null ? null
				: min.labels.OutputMessageLabels.generateViewModel(controller.userContext, props.Value);
			oldProps = props;
			// Only redraws the message view; no relayout is requested here.
			messageView.invalidate();
		}

		/// <summary>
		/// Each list refreshes its items in place and calls back with whether its item count
		/// changed; only then is a full relayout needed.
		/// </summary>
		public void updateInlineLoadList()
		{
			supportListView.updateViewModels(countChanged =>
			{
				if (countChanged) relayout();
			});
			loadListView.updateViewModels(countChanged =>
			{
				if (countChanged) relayout();
			});
		}

		/// <summary>
		/// Item1 goes to the cross-section editor and the analysis model in Item2 goes to the
		/// material, geometry and deflection cards. Cards missing for this tier are skipped, and
		/// the final relayout picks up any size changes.
		/// </summary>
		public void receiveCardProps((IPortableView, BeamAnalysisModel) props)
		{
			materialCard.receiveProps(props.Item2);
			geometryCardView.receiveProps(props.Item2);
			crossSectionEditCard?.receiveProps(props.Item1);
			beamCard.receiveProps();
			deflectionCard?.receiveProps(props.Item2);

			shearCard?.receiveProps();
			flexureCard?.receiveProps();
			tensionCard?.receiveProps();
			compressionCard?.receiveProps();

			relayout();
		}

		/// <summary>
		/// Sends the same diagram update to every diagram and result card that exists, then
		/// relayouts because their heights may change.
		/// </summary>
		public void receiveProps(ixsavo.view.min.plot.diagrams_update update)
		{
			shearDiagramView?.receiveProps(update);
			shearStressDiagramView?.receiveProps(update);
			momentDiagramView?.receiveProps(update);
			topBendingStressDiagramView?.receiveProps(update);
			bottomBendingStressDiagramView?.receiveProps(update);
			slopeDiagramView?.receiveProps(update);
			deflectionDiagramView?.receiveProps(update);
			tensileForceDiagramView?.receiveProps(update);
			compressiveForceDiagramView?.receiveProps(update);
			axialDisplacementDiagramView?.receiveProps(update);

			shearResultsCard?.receiveProps(update);
			flexureResultsCard?.receiveProps(update);
			tensionResultsCard?.receiveProps(update);
			compressionResultsCard?.receiveProps(update);

			relayout();
		}

		/// <summary>
		/// Only the section profile from the full results is used here, and a null update passes
		/// null on to the geometry card.
		/// </summary>
		public void receiveFullResults(full_results? update)
		{
			geometryCardView.receiveProps(update?.profile);
			relayout();
		}

		/// <summary>
		/// Pointer results go to the diagrams only and trigger no relayout.
		/// </summary>
		public void receiveProps(horizontal_pointer_results? update)
		{
			shearDiagramView?.receiveProps(update);
			shearStressDiagramView?.receiveProps(update);
			momentDiagramView?.receiveProps(update);
			topBendingStressDiagramView?.receiveProps(update);
			bottomBendingStressDiagramView?.receiveProps(update);
			slopeDiagramView?.receiveProps(update);
			deflectionDiagramView?.receiveProps(update);
			tensileForceDiagramView?.receiveProps(update);
			compressiveForceDiagramView?.receiveProps(update);
			axialDisplacementDiagramView?.receiveProps(update);
		}

		/// <summary>
		/// Each stress plot that exists gets the plot data, limits, ratios and the user's units and
		/// notation, then is invalidated to redraw; its size does not change, so no relayout is
		/// needed.
		/// </summary>
		public void receiveProps(max_internal_stress_vertical_plots? v, limit_plot_vectors? limitPlots, stress_ratios? stress) {
			bendingStressPlot?.handleModelUpdate(v, limitPlots, stress, controller.userUnits, controller.notation);
			shearStressPlot?.handleModelUpdate(v, limitPlots, stress, controller.userUnits, controller.notation);
			bendingStressPlot?.invalidate();
			shearStressPlot?.invalidate();
		}
	}
}
