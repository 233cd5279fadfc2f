/*
 * Draws a pin support as a small circle inside an equilateral triangle, and lays out its vertical
 * and horizontal reaction-force labels above the beam. getTrianglePoints is static and returns
 * vertices relative to (0,0); both this view and HingeSupportView use it for drawing and for their
 * bounding rectangle. Unlike the Gerber, hinge and moment views, renderInTouchRectangle draws each
 * shape with the given pen directly instead of building a path and stroking it at the end.
 */
using System;
using strings = ixtaro.strings;
using jalrofen.apps.nls;
using jalrofen.drawing;
using jalrofen.vectors;
using ixtaro;
using ixsavo.view.beam.labelicon;

namespace ixsavo.view.beam.loads {
  class SimpleSupportView : LoadView {
    override internal string Label { get => nl.strings/strings.deflection_loads.pin_support; }

    /// <summary>
    /// Circumradius of the triangle: 0.75 of the load height in screen pixels.
    /// </summary>
    double outerRadius => 0.75 * beamViewscreenLoadHeight * currentState.screenScale;

    public override rectangle renderRectangle {
      get {
        // The bounds are shifted to the unstretched load origin, while drawing uses
        // screenLoadOriginTransformedForStretchy.
        var (corner1, corner2, corner3) = getTrianglePoints(this.outerRadius);
        corner1 += currentState.screenLoadOrigin;
        corner2 += currentState.screenLoadOrigin;
        corner3 += currentState.screenLoadOrigin;
        return rectangle.WrapperFor(corner1.ToPoint(), corner2.ToPoint(), corner3.ToPoint());
      }
    } // returns value in screen coords

    public SimpleSupportView () {
      // Each controller's icon shows the sign of its own reaction result, and any label change
      // repaints through the beam view's controller.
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
      // A single circle, 0.12 of the scaled load height in radius, marks the pin.
      var innerRadius = .12 * beamViewscreenLoadHeight * currentState.screenScale;
      g.DrawEllipse(pen, rectangle.atLocationWithSize (screenLoadOriginTransformedForStretchy-innerRadius, 2*new Vector (innerRadius, innerRadius)));

      var origin = screenLoadOriginTransformedForStretchy;
      var (vertex1, vertex2, vertex3) = getTrianglePoints(this.outerRadius);

      // Four points with the first one repeated, so that DrawLines closes the outline.
      var points = new point[] {
        new point (origin.X + vertex1.X, origin.Y + vertex1.Y),
        new point (origin.X + vertex2.X, origin.Y + vertex2.Y),
        new point (origin.X + vertex3.X, origin.Y + vertex3.Y),
        new point (origin.X + vertex1.X, origin.Y + vertex1.Y)};
      g.DrawLines (pen, points);
    }
    /// <summary>
    /// Returns the vertices of an equilateral triangle inscribed in a circle of the given radius,
    /// 120° apart and starting at 30°. Radius 10 gives (8.66, 5), (-8.66, 5) and (0, -10): the
    /// first two share Y = r/2 and the third lies at Y = -r.
    /// </summary>
    public static (Vector vertexBottomFront, Vector vertexBottomRear, Vector vertexTop) getTrianglePoints(double outerRadius) {
      double angle = 2.0 * Math.PI / 3.0;
      // The start is 2π/3 - π/2 = π/6 (30°); each step adds 120°, reaching 150° and then 270°.
      var theta = angle - Math.PI/2;
      var vertexBottomFront = outerRadius * Vector.ofValues (Math.Cos(theta), Math.Sin(theta));
      theta += angle;
      var vertexBottomRear = outerRadius * Vector.ofValues (Math.Cos(theta), Math.Sin(theta));
      theta += angle;
      var vertexTop = outerRadius * Vector.ofValues (Math.Cos(theta), Math.Sin(theta));

      return (vertexBottomFront, vertexBottomRear, vertexTop);
    }

    public override void layoutTopLabels(IG graphicsFactory, double largeLabelBaseline, LabelLayout stringLineLayout) {
      // Both reaction markers share the focus state of this support.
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
        y = this.beamView.beamCenter-1.35*jalrofen.app.Presentation.Current.RowHeight
      }); 

    }

    public override void layoutBottomLabels(IG graphicsFactory, double largeLabelBaseline, LabelLayout stringLineLayout) {
    }

    /// <summary>
    /// With no result label yet, the icon is drawn with sign 1.
    /// </summary>
    void showForceLabelIcon(IGraphics g, beamer.common.render.label_settings settings, Vector location, Vector size) {
      new ForceLabelIcon().draw(g, settings, location, size, forceYResultLabel?.reactionResultSign??1);
    }
    
    void showForceXLabelIcon(IGraphics g, beamer.common.render.label_settings settings, Vector location, Vector size) {
      new HorizontalForceLabelIcon().draw(g, settings, location, size, forceXResultLabel?.reactionResultSign??1);
    }
  }
}
