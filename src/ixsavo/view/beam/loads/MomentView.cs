/*
 * Draws a concentrated moment as two opposing curved arrows around the load origin, and lays out
 * its magnitude label above them. drawMomentIcon picks the turning direction from the screen sign
 * and calls drawMomentArrow twice, half a turn apart. Both static helpers pass the pen through, so
 * the instance renderer can give null and stroke the whole path afterwards. The label controller's
 * icon uses the same screen sign, so the label icon and the drawing turn the same way.
 */
using strings = ixtaro.strings;
using beamer.common.render;
using jalrofen.apps.nls;
using jalrofen.drawing;
using jalrofen.vectors;
using ixtaro;
using ixsavo.view.beam.labelicon;
using Math = System.Math;

namespace ixsavo.view.beam.loads {
  class MomentView : LoadView {
    override internal string Label { get => nl.strings/strings.deflection_loads.moment_load; }

    /// <summary>
    /// Arc radius in screen pixels; it is also half the side of the square that renderRectangle
    /// returns.
    /// </summary>
    double iconRadius => 0.7* beamViewscreenLoadHeight * currentState.screenScale;

    public override rectangle renderRectangle { 
      get {
        var size = iconRadius*Vector.ofValues(1,1);
        var topLeft = currentState.screenLoadOrigin - size;
        var bottomRight = currentState.screenLoadOrigin + size;
        return rectangle.ofPoints(topLeft, bottomRight);
      }
    } 

    public MomentView () {
      // Unlike the support views, this controller sets MarkerType.Magnitude1 and is the only label
      // controller here.
      momentLabelController = new BeamObjectLabelController {
        MarkerType = MarkerType.Magnitude1,
        Label = {
          iconRenderingDelegate = (g, settings, location, size) => {
              new MomentLabelIcon().draw(g, settings, location, size, this.currentState.screenSign);
            } 
          },
        onInvalidate = () => this.beamView.controller.invalidate()
      };
    }

    protected override void renderInTouchRectangle (IGraphics g, Pen pen) {
      drawMomentIcon (g, null, screenLoadOriginTransformedForStretchy.X, screenLoadOriginTransformedForStretchy.Y, iconRadius, currentState.screenSign);
      g.Stroke(pen);
    }

    public static void drawMomentIcon (IGraphics g, Pen pen, double x, double cy, double radius, double screenSign) {
      // A sign of zero counts as a positive moment.
      bool isPositiveMoment = screenSign >= 0;

      // Each arc covers 0.45 of a turn (0.9π rad), so the two arcs leave two gaps; the offset of
      // -0.3π or -0.1π sets where the gaps fall for each direction.
      double arcLen = 2 * Math.PI * 0.45;
      double offset = isPositiveMoment ? -3 * Math.PI / 10 : -Math.PI / 10;
      drawMomentArrow (g, pen, x, cy, radius, isPositiveMoment, 0 * Math.PI / 2 + offset, arcLen);
      drawMomentArrow (g, pen, x, cy, radius, isPositiveMoment, 2 * Math.PI / 2 + offset, arcLen);
    }

    /// <summary>
    /// Draws an arc of arcLen radians that starts 0.4 rad before angleOffset, with a V arrowhead at
    /// the arc's start for positive moments and at its end otherwise. The arrowhead base lies 0.4
    /// rad back along the arc from the tip; one leg is pushed 0.3 radius outward along the tip's
    /// direction and the other 0.3 radius inward from the base point. For example, a positive arrow
    /// with angleOffset -0.3π ≈ -0.942 runs from -1.342 to 1.485 rad, with its tip at -1.342 and
    /// its base at -0.942.
    /// </summary>
    public static void drawMomentArrow (IGraphics g, Pen pen, double x, double cy, double radius,
      bool isPositiveMoment, double angleOffset, double arcLen) {
      Vector   pOrigin    = Vector.ofValues (x,cy);
      double   offset     = angleOffset - 0.4;
      double   a          = offset + arcLen;
      double   ahLen      = 0.4;
      double   ahFactor   = 0.30;
      double   ah         = isPositiveMoment ? offset : a;
      double   ah2        = isPositiveMoment ? ah + ahLen : ah - ahLen;
      Vector   pA         = radius * new Vector (Math.Cos (ah), Math.Sin (ah));
      Vector   pAh        = radius * new Vector (Math.Cos (ah2), Math.Sin (ah2));
      Vector   pAh1       = pOrigin + pAh + ahFactor * radius * pA.Unit;
      Vector   pAh2       = pOrigin + pAh - ahFactor * radius * pAh.Unit;

      g.DrawArc (pen: pen, cx: x, cy: cy, radius: radius, alpha: offset, arcLen: arcLen, psFlag: false);
      g.DrawLines (pen: pen, path: new point [] {
        pAh1.ToPoint(), (pA + pOrigin).ToPoint(), pAh2.ToPoint()
      });

    }

    public override void layoutTopLabels(IG graphicsFactory, double largeLabelBaseline, LabelLayout stringLineLayout) {
      // The single marker is always styled as focused, whatever renderState is.
      var allMarkerSetups = new[] { (
          magnitudeLabel, (IBeamObjectLabelController)momentLabelController,
          true
          )
        };

      // The label tail points to the top-left corner of the icon's bounding square, and the text
      // is centred on the load's x.
      LoadLabelTypesetter.layoutAndStyleMarkers(this, allMarkerSetups, graphicsFactory, new label_typesetting {
        tail = currentState.screenLoadOrigin - iconRadius * Vector.ofValues (1, 1),
        x = currentState.screenLoadOrigin.X,
        labelCenterline = largeLabelBaseline,
        stringLineLayout = stringLineLayout,
        halign = label_settings.horizontal_alignment.center,
        textLine = (1, -1)
      });
    }

    public override void layoutBottomLabels(IG graphicsFactory, double largeLabelBaseline, LabelLayout stringLineLayout) {
    }
  }
}
