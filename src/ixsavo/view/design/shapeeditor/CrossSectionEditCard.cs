/*
 * Shows the beam cross-section being designed, with editable dimension labels and a rotate button.
 * receiveProps rebuilds state from the edit controller: the shape model, its rotation, a
 * rasterized outline with its centroid, and one label controller for each binding of the shape's
 * render hint, keyed by binding key. paint renders the shape through the section rendering
 * service, then positions and draws each label from the render info that comes back. Tapping a
 * label opens numeric entry for it; edits are written through the binding into the model, passed
 * to the edit controller, and the shape is re-rasterized. Each rotation adds 90 degrees and
 * animates from the old angle to the new one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using beamer.common;
using beamer.common.render;
using beamer.crosssection;
using beamer.model.crosssection;
using beamer.model.crosssection.binding;
using beamer.model.material;
using beamer.model.render;
using beamer.model.shape;
using beamer.view.drawing;
using beamer.view.render;
using jalrofen.app;
using jalrofen.config;
using jalrofen.drawing;
using jalrofen.utils;
using jalrofen.view;
using jalrofen.vectors;
using ixsavo.view.app;
using ixsavo.view.beam;
using ixsavo.view.design.controller;
using ixsavo.view.client.dao;
using static ixsavo.view.client.CrossSectionApi;
using static ixsavo.view.client.MaterialApi;

namespace ixsavo.view.design.shapeeditor;

class CrossSectionEditCard : APortableView, FocusableView {
    public BeamDesignViewController designViewController { get; set; }
    private RoundButtonUIViewEx rotateButton;
    /// <summary>
    /// Keyed by binding key; paint looks up every drawn binding here, so it is rebuilt whenever the
    /// bindings change.
    /// </summary>
    private Dictionary<string, CrossSectionLabelController>? labels;

    private CrossSectionModel? highLevelModel;
    private int _rotation;
    /// <summary>
    /// Non-null only while a rotation animation runs; rasterizing prefers it over _rotation so the
    /// outline turns step by step.
    /// </summary>
    private int? animatedRotation = null;
    private Binding[]? modelBindings;
    /// <summary>
    /// Null when there is no model; in that case centroid keeps its last value.
    /// </summary>
    private (rasterized_path[], (point, point)[])? rasterized;
    private BindableLabelController? selectedMarker { get; set; }
    
    public override void create() {
	base.create();
	
	rotateButton = new RoundButtonUIViewEx {Caption = AppIcons.rotate};

	addSubviews(rotateButton);
    }

    jalrofen.core.config.theme theme => ShafterPresentation.Current.lightThemeAlpha;

    public override void style() {
	base.style();
    
	var theme = this.theme;
        
        rotateButton.style(theme);
        
        padding = new Padding(Presentation.Current.Margin, Presentation.Current.Margin);
    }

    public override void wireEvents() {
	base.wireEvents();
	
	rotateButton.Action = _ => rotateShape();
    }
    
    public override void unwireEvents() {
	base.unwireEvents();
    	rotateButton.Action = null;
    }
    
    public bool isReadOnly { get; set; }
    
    public void receiveProps(IPortableView sender) {
	// Ignores updates raised by this card, because its own edits have already updated the model
	// and the outline.
	if (sender == this)
	    return;
	
	 // Item1 is the shape model and Item3 its rotation. A null result leaves the model null and
	 // the rotation 0, and gives empty bindings, so no labels are created.
	 var validModel = designViewController.editController.createHighLevelModelFromState();
	 
	highLevelModel = validModel?.Item1;
	_rotation = validModel?.Item3 ?? 0;

	// Update view shape & adjust wrapper dimensions
	updateViewRasterizedPath();
        // Button visibility is updated asynchronously on the main thread.
        jalrofen.view.UIFramework.Current.runOnMainThreadAsync(updateRotateButton);

	// Create the bindings from the render hint so the proper labels draw.
	modelBindings = validModel.HasValue ? CrossSectionBindings.create(highLevelModel.renderHint).getBindings() : [];
	// ToDictionary throws if two bindings share a key.
	labels = modelBindings?.ToDictionary(b => b.key, b => new CrossSectionLabelController {
	    designViewController = designViewController,
	    
	    // If the user adjusted the dimensions, write them into the model and rebuild the dependencies
	    updateModel = (value) => {
		// The value is written first, so the controller receives the already-updated model with
		// the current rotation; the outline is rebuilt afterwards.
		b.write(highLevelModel, value);
		designViewController.editController.handleCustomCrossSectionDimensions(this, highLevelModel, _rotation, false);
		updateViewRasterizedPath();
	    },
	    modelBinding = (highLevelModel, b),
	    getCloneOfCurrentShapeModel = () => (highLevelModel.Clone(), _rotation),
	    onInvalidate = invalidate
	});
	invalidate();
    }

    void updateRotateButton() =>
	rotateButton.hidden = isReadOnly || CrossSectionModelHelper.isCustomMomentOfInertia(designViewController.model.design);

    void updateViewRasterizedPath() {
	// Uses the animated angle when one is set, so every animation tick re-rasterizes at the
	// intermediate angle. Glulam cuts come from the design's material.
	rasterized = highLevelModel is null ?
	    null :
	    rasterizeForDrawing(highLevelModel,
		animatedRotation ?? _rotation,
		RasterQuality.drawing_high,
		getGlulamCuts(highLevelModel, designViewController.model.design.material));

	if(rasterized is null)
	    return;

	// The centroid is computed from the paths only; the point pairs are not used.
	centroid = getCentroid(rasterized.Value.Item1);
    }

    public override Vector getMinimumSize() {
    	// Width is 0. Height is desiredSize.Y when set, otherwise six rows plus vertical padding;
    	// for example, a row height of 44 with padding of 16 gives 280.
    	return ((0, desiredSize?.Y ?? 6 * Presentation.Current.RowHeight + padding.Vertical));
    }
    
    public override void LayoutSubviews() {
	base.LayoutSubviews();

	double buttonSize = Presentation.Current.RowHeight;
	var frame = this.frame.OfSameSize();
	
	// Centres a square button, one row high, in local coordinates; for example, a 300×280 card
	// with rows of 44 puts the button at (128, 118).
	rotateButton.frame = new rectangle(
	    frame.Center.Xf - buttonSize / 2,
	    frame.Center.Yf - buttonSize / 2,
	    buttonSize,
	    buttonSize);
    }
    
    static double shapeInset => 1.1 * Presentation.Current.RowHeight;

    Vector centroid = Vector.dim2;
    
    public override void paint(IGraphics g) {
	base.paint(g);
	var bounds = frame;
	var theme = this.theme;

	var inset = bounds.OfSameSize().Inset(padding);
	// The sprite takes the committed _rotation, while the rasterized outline carries the animated
	// angle during a turn.
	var sprite = new BeamSprite {
	    degreesClockwise = this._rotation,
	    stylesheet = new SectionStylesheet {
		drawRulers = true,
		RulerInset = 0,
		ShapeInset = shapeInset,
		FrontFaceFill = colors.White,
		FrontFacePen = null,
		RulerPen = new Pen(ShafterPresentation.Current.dimensionLineColor, 1),
		DashedRulerPen = new Pen(ShafterPresentation.Current.dimensionLineColor, 1),
		axesPen = new Pen {
		    Color = theme.none.foreground.modulateAlpha(0.5),
		    Width = 0.5,
		    DashStyle = DashStyle.Dash,
		    DashLineLengths = Presentation.Current.dashLengths
		}
	    },
	    rasterized = rasterized,
	    centroid = centroid,
	    binding = (highLevelModel, modelBindings),
	    drawAxes = true
	};

	var renderOptions = new SectionLayoutOptions {
	    drawLabelPrefixes = false,
	    EnableScaleAlphaModulation = false,
	    drawCentroidAxisLabels = true,
	    centroidLabelInset = 0.5 * Presentation.Current.RowHeight
	};
	renderOptions.flat2dView();
	renderOptions.clientRectangle = inset;
	
	var mrh = designViewController.model.design.material.renderHint;

	var renderer = MaterialRenderUtils.createForMaterial(mrh);

	// Blend original color with shaded color
	sprite.stylesheet.FrontFaceFill = SectionStylesheetUtils.blendStylesheet(renderer).FrontFaceFill.GetValueOrDefault();
	
	// 1. Create drawing context: store info in context
	// 2. Draw samples: all shapes drawn as scaled samples
	// 3. Draw labels: use context to draw labels
	
	var stylesheet = (isReadOnly ? BeamViewStyles.readOnly : BeamViewStyles.editable).largeUnselected;
	// Label look comes from the large unselected style, read-only or editable depending on
	// isReadOnly.
	sprite.labelSettings = new() {
	    Font = Presentation.Current.SmallFont,
	    Foreground = stylesheet.ForegroundColor.Value,
	    Background = stylesheet.BackgroundColor?.asBrush(),
	    PaddingX = 8,
	    PaddingY = 1,
	    cornerRadius = Presentation.Current.CornerRadius,
	    Border = stylesheet.Border,
	    centeredX = true,
	    centeredY = true,
	};

	var transform = SectionRenderingService.instance.transformer.computeTransform(sprite, renderOptions);
	var drawContext = SectionRenderingService.instance.drawer.draw(IGInstance.current, g, sprite, renderOptions, transform, designViewController.userUnits, designViewController.notation, null);
	// Each drawn binding is matched to its label by key. The selected label gets selection colours
	// and a transparent border before it is measured and drawn.
	foreach(var bindingAndInfo in drawContext) {
	    var label = labels?[bindingAndInfo.Item1.key].Label;
	    label.nextState.labelRenderInfo = bindingAndInfo.Item2;
	    if(selectedMarker?.Label == label) {
		var ls = label.nextState.labelRenderInfo.labelSettings;
		ls.Background = Presentation.Current.SelectedBackground.asBrush();
		ls.Foreground = Presentation.Current.SelectedForeground;
		ls.Border = colors.Transparent.asPen();
		label.nextState.labelRenderInfo.labelSettings = ls;
	    }
	    label.measureNextState(g);
	    label.draw(g);
	}
    }

    // Since we're not using a stack or table view, aggregate all our labels and put them at our level
    BindableLabelController[] getHookableLabels() => labels?.Values.Select(a => a).ToArray() ?? [];
    
    protected override void touchesEnded(touch_args args) {
	base.touchesEnded(args);
	
	if(isReadOnly)
	    return;

	// Every touch replaces the selection. A miss leaves it null and clears all focus.
	selectedMarker = getHookableLabels().getMarkerAtLocation(args.location);
	if(selectedMarker != null) {
	    nativeView?.performHapticFeedback(HapticFeedback.soft);
	    // The hit region is grown by 22 on each side, falling back to an empty rectangle at the
	    // origin. Each key press persists the view model.
	    designViewController.inputFocusController.triggerStartOrTransferNumpadMode(
		this, selectedMarker.Label.maybeHitRegion.GetValueOrDefault(rectangle.emptyAtOrigin).Outset(22, 22), selectedMarker, this, () => {
		    // On key pressed callback
		    designViewController.viewModelController.persist();
		});
	} else {
	    UIFrameworkUtils.clearAllFocus();
	}
	// Both branches redraw and relayout so the highlight follows the selection.
	triggerTransition();
    }
    
    public void triggerClearInteractionConditionally(FocusableView excludedView) {
	// Returns early when this card is the excluded view or when nothing is selected, so no redraw
	// is needed.
	if(this == excludedView || selectedMarker is null) return;
	selectedMarker = null;
	triggerTransition();
    }
    
    void triggerTransition() {
	invalidate();
	relayout();
    }
    
    void beamSpriteRotationAnimation(double rotationStart, double rotationTarget) {
	// Keeps the target above the start so the turn always runs forward; for example, start 300 and
	// target 30 becomes 30 + 360 = 390.
	if(rotationTarget < rotationStart)
	    rotationTarget += 360;
	
	Promise.Nothing.tick(controller => {
	    // Linear interpolation, rounded; for example, fraction 0.5 between 270 and 360 gives 315.
	    animatedRotation = (int)Math.Round(controller.Fraction * (rotationTarget - rotationStart) + rotationStart);
	    updateViewRasterizedPath();
    	    invalidate();
	}, this).then(() => {
	    // When the animation finishes, the outline is rebuilt at the committed rotation.
	    animatedRotation = null;
	    updateViewRasterizedPath();
	}).execute();
    }
    
    void rotateShape() {
	// Starts from the angle currently shown, so a tap during an animation continues from where the
	// outline is.
	var rotationStart = animatedRotation ?? _rotation;
	// No wrapping here: 270 becomes 360.
	_rotation += 90;
	
	// The controller is notified before the animation starts.
	designViewController.editController.handleCrossSectionModelRotated(_rotation);
	updateRotateButton();
	beamSpriteRotationAnimation(rotationStart, _rotation);
        UIFrameworkUtils.clearAllFocus();
        nativeView?.performHapticFeedback(HapticFeedback.soft);
    }
}
