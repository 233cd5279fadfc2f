/*
 * Lays out and draws a beam with its loads, supports, labels and edit buttons, and maps positions
 * along the beam to screen X through a render frame that is inset horizontally from the given
 * frame. A draw call runs _layout first, which stores the frame, places the beam rectangle, builds
 * and orders the loads to render, lays out their labels and the child views, and rebuilds the
 * hit-region arrays that input handling reads. The beam layer is then drawn under a rotation about
 * the target centre, followed by the buttons. drawFrontLayer is a separate pass for the selection
 * and falling loads. The two passes share the controller flags wasSelectionDrawnOnRearView and
 * wasSelectionDrawnOnFrontView, so a selection that one pass skipped last time is drawn by the
 * other.
 */
using System.Linq;
using System.Collections.Generic;
using beamer.model.db;
using beamer.view.render;
using ixtaro.numerics;
using jalrofen.app;
using jalrofen.config;
using jalrofen.drawing;
using jalrofen.util.collections;
using jalrofen.vectors;
using beamer.common.render;
using ixsavo.view.beam.buttons;
using ixsavo.view.beam.controller;
using ixsavo.view.app;
using ixsavo.view.beam.length;
using ixsavo.view.beam.loads;
using ixsavo.model.design;
using ixsavo.model.design.loads;


namespace ixsavo.view.beam {
  class BeamView {
    public readonly LoadViewModelController loadViewModelController = new LoadViewModelController();
    public readonly DistributedForceLabelService distributedForceLabelService = new DistributedForceLabelService();
    public IG graphicsFactory;

    /// <summary>
    /// Replaced only by _layout; it stays empty until the first layout.
    /// </summary>
    public rectangle frame { get; private set; } = rectangle.emptyAtOrigin;
    public BeamInteractionController controller { get; set; }
    public LightweightUserUnitsFacade userUnits { get; set; }
    public number_display_formatting notation { get; set; }
    public double screenLoadHeight { get; set; } = BeamView.defaultScreenLoadHeight;
    public Vector ScreenSize => this.frame.Dimensions;
    public Vector frontLayerScreenSize { get; set; }
    /// <summary>
    /// beamA is the top-left and beamB the bottom-right corner of the beam rectangle, both set in
    /// _layout.
    /// </summary>
    public Vector beamA { get; private set; } = Vector.dim2;
    public Vector beamB { get; private set; } = Vector.dim2;
    public bool enableScreenPadding { get; set; } = true;
    public bool enableAddSupportButtons { get; set; } = true;
    public bool enableBeamLengthLabel { get; set; } = true;
    /// <summary>
    /// Point the frame centre is moved to before rotating; null falls back to the frame centre.
    /// </summary>
    public Vector maybeTargetCenter { get; set; }
    public bool enableReadOnlyLoads { get; set; } = true;

    /// <summary>
    /// Subset of loadsToRender whose views sit on the beam centerline; drawMain draws these, and
    /// their labels feed the marker hit regions.
    /// </summary>
    AbstractLoadOrSupportInteractionController[] normalLoads = new AbstractLoadOrSupportInteractionController[0];
    public AbstractLoadOrSupportInteractionController[] loadControllers { get; set; }

    static double BeamHeight => 15;
    /// <summary>
    /// Half of the 15-unit beam height, so 7.5 screen units.
    /// </summary>
    public static double screenBeamHalfThickness => 0.5 * BeamView.BeamHeight;
    /// <summary>
    /// After layout this equals beamCenter: beamA.Y is beamCenter - 7.5 and beamB.Y is 15 lower, so
    /// their midpoint is beamCenter.
    /// </summary>
    public double screenBeamCenter => 0.5 * (beamA.Y + beamB.Y);
    public static double defaultScreenLoadHeight => jalrofen.app.Presentation.Current.RowHeight;

    public readonly ixsavo.view.beam.controller.BeamWeightViewController beamWeightViewController;

    readonly AddLoadButtons addLoadButtons;
    readonly ChangeConstraintTypeButtons changeConstraintTypeButtons;
    readonly DisplacementMarkerView displacementMarkerViewLeft;
    readonly DisplacementMarkerView displacementMarkerViewRight;
    readonly BeamLengthView beamLengthView;
    LabelLayout topLabelLayout;
    LabelLayout bottomLabelLayout;

    public IBeamSetupModel designModel { get; set; }

    /// <summary>
    /// Half a row height outside each beam end, at beam-centre height; with the beam spanning X 100
    /// to 500 and a 40-unit row, the points are at 80 and 520.
    /// </summary>
    public Vector trimmedLoadLocationLeft => Vector.ofValues(new double[] { BeamView.getTrimmedLoadLocations(this.beamA.X, this.beamB.X).Item1, this.screenBeamCenter });
    public Vector trimmedLoadLocationRight => Vector.ofValues(new double[] { BeamView.getTrimmedLoadLocations(this.beamA.X, this.beamB.X).Item2, this.screenBeamCenter });
    internal value_with_units? beamLength { get; set; }
    /// <summary>
    /// Requires beamLength to be set, because reading Value on a null nullable throws.
    /// </summary>
    internal double beamLengthInDefaultUnits => this.beamLength.Value.ValueInDefaultUnits;
    /// <summary>
    /// World units per screen unit: a 10-unit beam drawn 400 wide gives 0.025.
    /// </summary>
    double ScreenToWorldTransform => this.beamLengthInDefaultUnits / this.beamScreenLength;

    public double beamScreenWidth => this.beamB.X - this.beamA.X;

    internal double? screenPaddingOverride { get; set; }

    /// <summary>
    /// With padding on, this is the frame inset by the beam inset on the left and right, and its
    /// width becomes the beam's screen length.
    /// </summary>
    rectangle renderFrame =>
      !this.enableScreenPadding
      ? this.frame
      : getRenderFrame(this.frame);

    double beamScreenLength => this.renderFrame.Width;

    double buttonRowHeight => Presentation.Current.XLargeRowHeight;

    public value_with_units? beamAngle { get; set; }
    public double beamAngleInDefaultUnits => this.beamAngle?.ValueInDefaultUnits ?? 0;
    public double beamCenter => this.frame.Center.Y;

    /// <summary>
    /// beam view state not on the user model
    /// </summary>
    public BeamViewState state = new BeamViewState();
    public beam_view_stylesheet stylesheet { get; set; }
    AbstractLoadOrSupportInteractionController[] loadsToRender { get; set; }
    internal (ISelectableController, rectangle[])[] markerHitRegions = new (ISelectableController, rectangle[])[] { };
    public (ISelectableController, rectangle[])[] selectionHitRegions = new (ISelectableController, rectangle[])[] { };
    public (ISelectableController, rectangle[])[] buttonHitRegions = new (ISelectableController, rectangle[])[] { };
    internal (AbstractLoadOrSupportInteractionController, rectangle[])[] loadHitRegions = new (AbstractLoadOrSupportInteractionController, rectangle[])[] { };

    /// <summary>
    /// The child views receive this instance so their own layout and drawing can read its beam
    /// geometry and controller.
    /// </summary>
    public BeamView() {
      this.addLoadButtons = new AddLoadButtons(this);
      this.changeConstraintTypeButtons = new ChangeConstraintTypeButtons(this);
      this.displacementMarkerViewLeft = new DisplacementMarkerView() { beamView = this, isRight = false };
      this.displacementMarkerViewRight = new DisplacementMarkerView() { beamView = this, isRight = true };
      this.beamLengthView = new BeamLengthView(this);
      this.beamWeightViewController = LoadControllerFactory.createBeamWeightController(this);
    }

    /// <summary>
    /// Reads enableAddSupportButtons at call time, so that flag has to be set first.
    /// </summary>
    public void wireUpButtons() {
      this.addLoadButtons.wireUpButtons(this.enableAddSupportButtons);
    }

    #region coordinate transformations
    /// <summary>
    /// Scales the fraction of the beam length to screen length and offsets by the render frame's
    /// left edge: position 2.5 on a 10-unit beam, 400 wide, left edge 50, gives 0.25 * 400 + 50 =
    /// 150.
    /// </summary>
    public double toScreenCoordinates(double locationAlongBeam) {
      return locationAlongBeam / this.beamLengthInDefaultUnits * this.beamScreenLength + this.renderFrame.A.X;
    }

    /// <summary>
    /// No clamping: positions outside the beam give values below 0 or above 1.
    /// </summary>
    public double toFraction(double locationAlongBeam) {
      return locationAlongBeam / this.beamLengthInDefaultUnits;
    }

    public double getXWorldCoordinate(Vector screenLocation) {
      return this.getXWorldCoordinate(screenLocation.X);
    }

    /// <summary>
    /// Inverse of toScreenCoordinates, measured from beamA.X, which equals the render frame's left
    /// edge after layout: 150 - 50 = 100, and 100 * 0.025 = 2.5.
    /// </summary>
    public double getXWorldCoordinate(double screenLocation) {
      var s2w = this.ScreenToWorldTransform;
      var screenDistanceFrombeamA = screenLocation - this.beamA.X;
      return screenDistanceFrombeamA * s2w;
    }
    #endregion

    /// <summary>
    /// Normal when there is no controller or nothing is selected; otherwise the load whose model id
    /// matches the selection is focused and every other load is grayed out.
    /// </summary>
    public RenderState getRenderState(AbstractLoadOrSupportInteractionController l) {
      if (this.controller?.isLoadOrSupportSelected() != true) {
        return RenderState.normal;
      } else if (this.controller?.selectedLoadOrSupport?.id != l.Model.id) {
        return RenderState.grayed_out;
      } else {
        return RenderState.focused;
      }
    }

    #region draw
    /// <summary>
    /// Must run before any drawing or hit testing because everything else reads the geometry stored
    /// here. Vertical bands are placed at fixed multiples of the row height above and below
    /// beamCenter.
    /// </summary>
    internal void _layout(rectangle _frame, Vector targetCenter) {
      this.frame = _frame;
      this.maybeTargetCenter = targetCenter;
      // The curve is captured once per layout, so drawBeam and getBendingOffsetForScreenX work on
      // the same samples.
      this.maybeRenderBendingCurve = this.state.maybeBendingCurve;

      var labelLayoutHeight = 3.5 * Presentation.Current.RowHeight;
      var topLabelY = this.beamCenter - labelLayoutHeight;
      var weightTopLabelY = this.beamCenter - 2.25 * Presentation.Current.RowHeight;
      var weightBottomLabelY = this.beamCenter + 1.5 * Presentation.Current.RowHeight;
      // Three row heights; this local shadows the screenLoadHeight property inside the method.
      var screenLoadHeight = 3 * Presentation.Current.RowHeight;
      var positionDistributedForceLabelOffset = this.beamCenter + screenLoadHeight - 0.5 * ShafterPresentation.Current.SqueezedRowHeight;

      // setup
      this.beamA = Vector.ofValues(new double[] { this.renderFrame.A.X, this.beamCenter - 0.5 * BeamHeight });
      this.beamB = this.beamA + new Vector(new double[] { this.beamScreenLength, BeamHeight });
      // The beam weight controller goes first only when it has a model. Union drops repeated
      // entries. The filter keeps interactive loads and the beam weight, and keeps read-only loads
      // only when enableReadOnlyLoads is set.
      this.loadsToRender = sortForRendering(
        (this.beamWeightViewController.Model == null ? new AbstractLoadOrSupportInteractionController[0] : new AbstractLoadOrSupportInteractionController[] { this.beamWeightViewController })
          .Union(this.loadControllers)
          .filter(a =>
            this.enableReadOnlyLoads || a.enableInteraction || (a.Model as LoadModelEx)?._isBeamWeight == true
          )
          .ToArray()
      );
      this.setReadOnlyViewProperties(this.loadsToRender);
      this.normalLoads = this.loadsToRender.filter(a => a.loadView.isOnBeamCenterline).toArray();
      // layout load labels
      this.topLabelLayout = new LabelLayout(3, ShafterPresentation.Current.SqueezedRowHeight);
      this.bottomLabelLayout = new LabelLayout(3, ShafterPresentation.Current.SqueezedRowHeight);
      this.addLoadButtons.layout(topLabelY);
      this.changeConstraintTypeButtons.layout(topLabelY);

      // Every load adds its labels to the same two shared layouts, so the order of loadsToRender
      // decides the order in which labels are placed.
      foreach (var l in this.loadsToRender) {
        l.loadView.layoutTopLabels(this.graphicsFactory, weightTopLabelY, this.topLabelLayout);
        l.loadView.layoutBottomLabels(this.graphicsFactory, weightBottomLabelY, this.bottomLabelLayout);
      }

      // Marker values are refreshed before the position label layout reads them through
      // getPositionMarkers.
      foreach (var l in this.loadsToRender) {
        l.updatePositionMarkerValues();
        l.loadView.positionLabelLayoutView.stylesheet = this.stylesheet;
        l.loadView.positionLabelLayoutView.layout(
          this.graphicsFactory,
          this.beamLengthInDefaultUnits,
          positionDistributedForceLabelOffset,
          this.renderFrame.A.X,
          this.beamScreenLength,
          ShafterPresentation.Current.SqueezedRowHeight,
          l.loadView.getPositionMarkers(),
          l.IsSelected,
          this.controller?.Preselection,
          this.controller?.selectedMarker as ISelectableController,
          this.notation
        );
      }
      // The same inset getRenderFrame applies, so the displacement markers line up with the beam
      // ends.
      var beamInset = this.getBeamInset(this.frame);
      this.displacementMarkerViewLeft.layout(beamInset);
      this.displacementMarkerViewRight.layout(beamInset);
      if (!this.stylesheet.isSimplified) {
        // The length label sits three row heights below the centre when it is shown and a quarter
        // row below when it is not.
        var lengthLayoutBuffer =
          this.enableBeamLengthLabel
          ? screenLoadHeight
          : 0.25 * Presentation.Current.RowHeight;
        this.beamLengthView.layout(
          this.renderFrame.A.X,
          this.renderFrame.A.X + this.beamScreenLength,
          this.beamCenter + lengthLayoutBuffer
        );
      }
      // Runs last because the hit regions read label and button positions placed above.
      this.updateHitRegions();
    }
    /// <summary>
    /// Layout always runs first. The transform is stored before rotating and reset afterwards, so
    /// the rotation does not carry over to later drawing on g.
    /// </summary>
    public void draw(IGraphics g, rectangle frame, Vector targetCenter = null, double? beamAngleOverride = null ) {
      this._layout(frame, targetCenter);
      g.StoreTransform();
      this._applyRotationTransform(g, beamAngleOverride);
      this.drawMain(g);
      this.drawButtons(g);
      g.ResetTransform();
    }

    /// <summary>
    /// Translating to the target, rotating, then translating back from the frame centre places the
    /// frame's centre on the target and turns the beam about that point. The angle is negated, and
    /// an override replaces beamAngle.
    /// </summary>
    void _applyRotationTransform(IGraphics g, double? beamAngleOverride = null) {
      var location = this.maybeTargetCenter ?? this.frame.Center;
      g.TranslateTransform(location.X, location.Y);
      g.RotateTransform(-(beamAngleOverride ?? this.beamAngleInDefaultUnits));
      g.TranslateTransform(-this.frame.Center.X, -this.frame.Center.Y);
    }

    /// <summary>
    /// Returns before drawing when the length is missing or not positive, since the screen and
    /// world transforms divide by it. Origin and displacement lines go beneath the beam, and
    /// vertical lines and the length view go above it.
    /// </summary>
    void drawMain(IGraphics g) {
      if (this.beamLength == null || this.beamLengthInDefaultUnits <= 0) return;
      if (!this.stylesheet.isSimplified) {
        this.drawHorizontalOriginLine(g);
        this.displacementMarkerViewLeft.drawHorizontalLines(g);
        this.displacementMarkerViewRight.drawHorizontalLines(g);
        this.displacementMarkerViewLeft.drawLabels(g);
        this.displacementMarkerViewRight.drawLabels(g);
      }
      this.drawBeam(this.graphicsFactory, g);
      if (!this.stylesheet.isSimplified) {
        this.drawLoadVerticalLines(g);
        this.drawSelectionLoadVerticalLine(g);
        this.beamLengthView.draw(g);
      }
      if (this.stylesheet.drawBoundingBoxes) {
        this.drawBoundingBoxes(g, this.normalLoads);
      }
      this.drawLoads(g, this.normalLoads);
      var selection = this.controller?.selectionAsLoadController;
      // On-beam selections belong to this pass, and an off-beam selection is taken here too when
      // the front pass did not draw it last time.
      var renderSelectionWithBeam = selection?.isOnBeam() ?? false;
      if (selection != null && !this.controller.wasSelectionDrawnOnFrontView) {
        renderSelectionWithBeam = true;
      }
      if (this.controller != null) {
        this.controller.wasSelectionDrawnOnRearView = renderSelectionWithBeam;
      }
      if (renderSelectionWithBeam) {
        this.drawSelectedLoad(g, selection);
      }
    }
    /// <summary>
    /// readOnly is true when there is no controller or interactiveReadOnlyMode is not false, so the
    /// controller is non-null wherever it is dereferenced below.
    /// </summary>
    void drawButtons(IGraphics g) {
      var readOnly = this.controller?.interactiveReadOnlyMode != false;
      if (!readOnly && this.controller.displayingAddLoadButtons) {
        this.addLoadButtons.draw(g);
      }
      if (!readOnly && this.controller.changeLoadTypeMode) {
        this.changeConstraintTypeButtons.draw(g);
      }
    }
    /// <summary>
    /// Needs a non-null controller. It applies the rotation but neither stores nor resets the
    /// transform, unlike draw.
    /// </summary>
    public void drawFrontLayer(IGraphics g) {
      this._applyRotationTransform(g);
      // selection
      var selection = this.controller.selectionAsLoadController;
      this.setReadOnlyViewProperties(new[] { selection }.notNull().toArray());
      // Off-beam selections belong to this pass, and an on-beam one is taken here when the rear
      // pass did not draw it.
      var renderSelectionWithBeam = selection?.isOnBeam() == false;
      if (selection != null && !this.controller.wasSelectionDrawnOnRearView) {
        renderSelectionWithBeam = true;
      }
      this.controller.wasSelectionDrawnOnFrontView = renderSelectionWithBeam;
      if (renderSelectionWithBeam) {
        this.drawSelectedLoad(g, selection);
      }
      // falling loads
      var loads = this.controller.fallingLoadController.shallowCopyFallingLoads().ToArray();
      this.setReadOnlyViewProperties(loads);
      foreach (var l in loads) {
        l.Draw(g);
      }
    }

    /// <summary>
    /// Label and bounding box are drawn first so the load itself ends up on top.
    /// </summary>
    void drawSelectedLoad(IGraphics g, AbstractLoadOrSupportInteractionController a) {
      LoadDrawingHelper.drawLoadLabel(a.loadView, this.graphicsFactory, g);
      LoadDrawingHelper.drawBoundingBox(a.loadView, g);
      a.Draw(g);
    }

    void drawBeam(IG graphicsFactory, IGraphics g) {
      // The sprite is placed at the beam's left edge, screen width and centre Y, and it uses the
      // bending curve captured in layout.
      var (sprite, layoutOptions) = BeamSpriteService.createBeamSprite(this.beamA.X, (this.beamB - this.beamA).X, this.beamA.Y + 0.5 * BeamHeight, this.designModel, this.stylesheet, this.state.lowPolygonCrossSection, this.maybeRenderBendingCurve);
      layoutOptions.beamLengthWorld = this.beamLengthInDefaultUnits;
      // Screen units per world unit, the inverse of ScreenToWorldTransform: 400 / 10 = 40.
      var s2w = this.beamScreenLength / this.beamLengthInDefaultUnits;
      var tr = SectionRenderingService.instance.transformer.computeTransform(sprite, layoutOptions, s2w);
      SectionRenderingService.instance.drawer.draw(graphicsFactory, g, sprite, layoutOptions, tr, userUnits, this.notation);
    }

    void drawLoads(IGraphics g, AbstractLoadOrSupportInteractionController[] loads) {
      var selection = this.controller?.lastSelected;
      var preselection = this.controller?.Preselection as AbstractLoadOrSupportInteractionController;
      if (selection is AbstractLoadOrSupportInteractionController selectedDistributedForceController && selectedDistributedForceController.loadView.isOnBeamCenterline) {
        // render these after the load markers
        selectedDistributedForceController.loadView.positionLabelLayoutView.drawLineMarkers(g);
      }
      // draw normal loads
      foreach (var l in loads) {
        if (l != selection && l != preselection) {
          l.Draw(g);
        }
      }
      // show load label, load region if the user is hovering over a load marker
      if (preselection != null && selection != preselection) {
        LoadDrawingHelper.drawBoundingBox(preselection.loadView, g);
        preselection.Draw(g);
      }
      // The selection is moved to the end so its labels are drawn over the others, and only loads
      // on the beam get labels.
      foreach (var l in loads.filter(a => a != selection).concat(new[] { selection as AbstractLoadOrSupportInteractionController }.notNull()).filter(a => a.isOnBeam())) {
        foreach (var lc in l.loadView.getAllLabelControllers()) {
          lc.Label?.draw(g);
        }
      }
    }

    void setReadOnlyViewProperties(AbstractLoadOrSupportInteractionController[] loads) {
      foreach (var l in loads) {
        l.setReadOnlyViewProperties();
      }
    }
    #endregion

    void updateHitRegions() {
      this.markerHitRegions = this.getMarkerHitRegions();
      this.selectionHitRegions = this.getSelectionHitRegions();
      // Buttons are hit-testable only when interactiveReadOnlyMode is exactly false, which also
      // guarantees getButtonHitRegions a non-null controller.
      this.buttonHitRegions = this.controller?.interactiveReadOnlyMode == false ? this.getButtonHitRegions() : new (ISelectableController, rectangle[])[] { };
      this.loadHitRegions = this.getLoadHitRegions();
    }

    (ISelectableController, rectangle[])[] getMarkerHitRegions() {
      // Takes the labels of centerline loads plus the beam length labels. A label is dropped only
      // when it is an IBeamViewLabelController with allowEditing false.
      var ms = this.normalLoads
        .flatMap(l => l.loadView.getAllLabelControllers())
        .concat(this.beamLengthView.getLabelControllers())
        .filter(a => (a as IBeamViewLabelController)?.allowEditing ?? true)
        .ToArray();
      var l1 = ms.map(marker => ((ISelectableController)marker, marker.Label.getPrimaryHitRegions())).ToArray();
      var l2 = ms.map(marker => ((ISelectableController)marker, marker.Label.getSecondaryHitRegions())).ToArray();
      // Each marker appears twice, with all primary regions listed before all secondary ones.
      return l1.concat(l2).ToArray();
    }

    (ISelectableController, rectangle[])[] getSelectionHitRegions() {
      // Always one entry; with nothing selected it pairs a null controller with an empty region
      // list.
      var title = this.controller?.lastSelected;
      var hitRegions = new (ISelectableController, rectangle[])[] {
        ((ISelectableController)title, title?.getPrimaryHitRegions() ?? new rectangle[] { })
      };
      return hitRegions;
    }

    (ISelectableController, rectangle[])[] getButtonHitRegions() {
      // Add-load buttons take precedence when both modes are on.
      if (this.controller.displayingAddLoadButtons) {
        return this.addLoadButtons.Buttons.map((button) => ((ISelectableController)button, button.getPrimaryHitRegions())).ToArray();
      } else if (this.controller.changeLoadTypeMode) {
        return this.changeConstraintTypeButtons.Buttons.map((button) => ((ISelectableController)button, button.getPrimaryHitRegions())).ToArray();
      } else {
        return new (ISelectableController, rectangle[])[] { };
      }
    }

    (AbstractLoadOrSupportInteractionController, rectangle[])[] getLoadHitRegions() {
      // Listed in sortForRendering order: supports, then interactive loads, then the rest.
      return this.loadsToRender
        .map(a => (a, a.getPrimaryHitRegions()))
        .ToArray();
    }

    void drawBoundingBoxes(IGraphics g, AbstractLoadOrSupportInteractionController[] LoadsToDraw) {
      // Skips all boxes while a load or support is selected. The preselection is left out because
      // drawLoads draws its box itself.
      if (this.controller?.isLoadOrSupportSelected() == true) { return; }
      var preselection = this.controller?.Preselection as AbstractLoadOrSupportInteractionController;
      foreach (var l in LoadsToDraw) {
        if (l != preselection && l.enableInteraction) {
          LoadDrawingHelper.drawBoundingBox(l.loadView, g);
        }
      }
    }

    void drawSelectionLoadVerticalLine(IGraphics g) { // must be called after beam render
      if (this.controller?.selectionAsLoadController is AbstractLoadOrSupportInteractionController selection && selection.isOnBeam() && this.stylesheet.verticalLinePen != null) {
        // Lines run from one extra-large button row below the render frame's top down to its
        // bottom, at the load origin and, for distributed forces, at the second origin as well.
        var top = this.renderFrame.Top + this.buttonRowHeight;
        var val = selection.loadView.currentState.screenLoadOrigin.X;
        g.DrawLine(this.stylesheet.verticalLinePen, val, top, val, this.renderFrame.Bottom);
        if (selection is DistributedForceController) {
          val = selection.loadView.currentState.screenLoadOrigin2.X;
          g.DrawLine(this.stylesheet.verticalLinePen, val, top, val, this.renderFrame.Bottom);
        }
      }
    }

    void drawLoadVerticalLines(IGraphics g) { // must be called after beam render
      if (this.stylesheet.verticalLinePen == null) return;
      // Marks both beam ends with lines reaching 1.5 row heights past the beam's top and bottom.
      var top = this.beamA.Y - 1.5 * ShafterPresentation.Current.RowHeight;
      var bottom = this.beamB.Y + 1.5 * ShafterPresentation.Current.RowHeight;
      g.DrawLine(this.stylesheet.verticalLinePen, this.beamA.X, top, this.beamA.X, bottom);
      g.DrawLine(this.stylesheet.verticalLinePen, this.beamB.X, top, this.beamB.X, bottom);
    }

    void drawHorizontalOriginLine(IGraphics g) {
      if (this.stylesheet.horizontalLine == null) return;
      // The line through the beam centre extends past each end by the horizontal inset.
      var inset = ShafterPresentation.beamInsetH(this.frame.Width, true);
      var left = this.beamA.X - inset;
      var right = this.beamB.X + inset;
      g.DrawLine(this.stylesheet.horizontalLine, left, this.screenBeamCenter, right, this.screenBeamCenter);
    }

    /// <summary>
    /// Stable partition that keeps the input order within each group: any model that is not a
    /// LoadModel counts as a support. For example, [interactive A, support S, non-interactive B]
    /// becomes [S, A, B].
    /// </summary>
    AbstractLoadOrSupportInteractionController[] sortForRendering(AbstractLoadOrSupportInteractionController[] src) {
      var loads = new List<AbstractLoadOrSupportInteractionController>();
      var buttonTouchedLoads = new List<AbstractLoadOrSupportInteractionController>();
      var supports = new List<AbstractLoadOrSupportInteractionController>();
      foreach (var l in src) {
        if (l.Model is LoadModel) {
          if (l.enableInteraction) {
            loads.Add(l);
          } else {
            buttonTouchedLoads.Add(l);
          }
        } else {
          supports.Add(l);
        }
      }
      return supports.concat(loads).concat(buttonTouchedLoads).ToArray();
    }

    public Vector maybeRenderBendingCurve;
    /// <summary>
    /// Maps screen X linearly to a fractional sample index, with beamA.X at 0 and beamB.X at Length
    /// - 1: 11 samples, a beam from 100 to 500 and X = 300 give index 5. Returns 0 when there is no
    /// curve.
    /// </summary>
    public double getBendingOffsetForScreenX(double screenX) {
      var curve = this.maybeRenderBendingCurve;
      return curve?.Interpolate((curve.Length - 1) * (screenX - beamA.X) / (beamB.X - beamA.X)) ?? 0;
    }

    public static (double, double) getTrimmedLoadLocations(double left, double right) {
      return (left - 0.5 * Presentation.Current.RowHeight, right + 0.5 * Presentation.Current.RowHeight);
    }

    /// <summary>
    /// An override wins. Otherwise the inset comes from the frame width, plus one margin on a
    /// horizontal phone layout with a right-edge numpad.
    /// </summary>
    double getBeamInset(rectangle frame) {
      return this.screenPaddingOverride ?? (ShafterPresentation.Current.isHorizontalPhoneWithRightEdgeNumpad
        ? ShafterPresentation.beamInsetH(frame.Width, true) + Presentation.Current.Margin
        : ShafterPresentation.beamInsetH(frame.Width, true));
    }

    /// <summary>
    /// Only left and right are inset; top and bottom stay at the frame's edges.
    /// </summary>
    rectangle getRenderFrame(rectangle frame) {
      var insetH = this.getBeamInset(frame);
      return frame.Inset(new jalrofen.view.Padding() { left = insetH, right = insetH });
    }
  }
}
