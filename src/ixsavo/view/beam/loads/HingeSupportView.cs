/*
 * Draws a hinge support as two concentric circles inside an equilateral triangle, and lays out its
 * vertical and horizontal reaction-force labels above the beam. The triangle comes from
 * SimpleSupportView.getTrianglePoints with the same radius that renderRectangle uses, so the
 * drawing and the bounds share one shape. The constructor wires both label controllers to icon
 * delegates, which read the sign of the matching result label, and to a repaint of the beam view.
 */
using beamer.common.render;
using strings = ixtaro.strings;
using jalrofen.app;
using jalrofen.apps.nls;
using jalrofen.drawing;
using jalrofen.vectors;
using ixtaro;
using ixsavo.view.beam.labelicon;

namespace ixsavo.view.beam.loads {
  class HingeSupportView : LoadView {
    override internal string Label { get => nl.strings/strings.deflection_loads.hinge_support; }

    /// <summary>
    /// Circumradius of the triangle in screen pixels, recomputed on each read from the current
    /// scale.
    /// </summary>
    double outerRadius => 0.75 * beamViewscreenLoadHeight * currentState.screenScale; 

    public override rectangle renderRectangle {
      get {
        // The vertices are relative to (0,0), so each one is shifted to the load origin before the
        // bounding rectangle is taken.
        var (corner1, corner2, corner3) = SimpleSupportView.getTrianglePoints(this.outerRadius);
        corner1 += currentState.screenLoadOrigin;
        corner2 += currentState.screenLoadOrigin;
        corner3 += currentState.screenLoadOrigin;
        return rectangle.WrapperFor(corner1.ToPoint(), corner2.ToPoint(), corner3.ToPoint());
      }
    } // returns value in screen coords

    public HingeSupportView () {
      // The Y and X controllers differ only in their icon; the invalidate lambda reads beamView
      // when it runs, not when the controller is built.
      forceYResultController = new BeamObjectLabelController {
        Label = {
          iconRenderingDelegate = showForceLabelIcon
        },
        onInvalidate = () => this.beamView.controller.invalidate()
      };
      
      forceXResultController = new BeamObjectLabelController {
        Label = {
          iconRenderingDelegate = showForceXLabelIcon
        },
        onInvalidate = () => this.beamView.controller.invalidate()
      };
    }

    protected override void renderInTouchRectangle (IGraphics g, Pen pen) {
      var innerRadius = .12 * beamViewscreenLoadHeight * currentState.screenScale;
      g.DrawEllipse(null, rectangle.atLocationWithSize (screenLoadOriginTransformedForStretchy-innerRadius, 2*new Vector(innerRadius, innerRadius)));

      // The middle circle is 2.5 times the inner one, so its radius is 0.3 of the scaled load
      // height against 0.12.
      var middleRadius = 2.5*innerRadius;
      g.DrawEllipse(null, rectangle.atLocationWithSize (screenLoadOriginTransformedForStretchy-middleRadius, 2*new Vector(middleRadius, middleRadius)));

      var origin = screenLoadOriginTransformedForStretchy;
      var (vertex1, vertex2, vertex3) = SimpleSupportView.getTrianglePoints(this.outerRadius);

      // The first vertex is repeated so that DrawLines closes the triangle.
      var points = new point[] {
        new point (origin.X + vertex1.X, origin.Y + vertex1.Y),
        new point (origin.X + vertex2.X, origin.Y + vertex2.Y),
        new point (origin.X + vertex3.X, origin.Y + vertex3.Y),
        new point (origin.X + vertex1.X, origin.Y + vertex1.Y)};
      // The shapes were added with a null pen and are all stroked at once here with the given pen.
      g.DrawLines (null, points);
      g.Stroke(pen);

    }

    public override void layoutTopLabels(IG graphicsFactory, double largeLabelBaseline, LabelLayout stringLineLayout) {
      // Both markers get the same focus flag, so they are emphasized together when this support is
      // focused.
      var isFocused = renderState==RenderState.focused;
      var allMarkerSetups = new[] { (
          forceYResultLabel, (IBeamObjectLabelController)forceYResultController,
          isFocused
          ), (
          forceXResultLabel, (IBeamObjectLabelController)forceXResultController,
          isFocused
          ) };

      // No tail is drawn; the labels sit at the load's x, 1.35 row heights less than the beam
      // centre line.
      LoadLabelTypesetter.layoutAndStyleMarkers(this, allMarkerSetups, graphicsFactory, new label_typesetting {
        tail = null,
        x = currentState.screenLoadOrigin.X,
        labelCenterline = largeLabelBaseline,
        stringLineLayout = stringLineLayout,
        y = this.beamView.beamCenter-1.35*Presentation.Current.RowHeight
      });
    }

    public override void layoutBottomLabels(IG graphicsFactory, double largeLabelBaseline, LabelLayout stringLineLayout) {
    }

    /// <summary>
    /// With no result label yet, the icon is drawn with sign 1.
    /// </summary>
    void showForceLabelIcon(IGraphics g, label_settings settings, Vector location, Vector size) {
      new ForceLabelIcon().draw(g, settings, location, size, forceYResultLabel?.reactionResultSign??1);
    }
    
    void showForceXLabelIcon(IGraphics g, label_settings settings, Vector location, Vector size) {
      new HorizontalForceLabelIcon().draw(g, settings, location, size, forceXResultLabel?.reactionResultSign??1);
    }
  }
}
