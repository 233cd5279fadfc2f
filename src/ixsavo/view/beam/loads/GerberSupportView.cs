/*
 * Draws a Gerber support as three concentric circles around the load's screen origin, and places
 * no labels of its own. The circles are queued with a null pen and stroked together with the given
 * pen.
 */
using strings = ixtaro.strings;
using jalrofen.apps.nls;
using jalrofen.drawing;
using jalrofen.vectors;
using ixtaro;

namespace ixsavo.view.beam.loads {
  class GerberSupportView : LoadView {
    override internal string Label { get => nl.strings/strings.deflection_loads.gerber_support; }
    /// <summary>
    /// A square centred on screenLoadOrigin whose half-side is half the load height in screen
    /// units; load height 20 at scale 2 gives a 40 by 40 square.
    /// </summary>
    public override rectangle renderRectangle {
      get { 
        Vector outerRadiusInScreenPixels = currentState.screenScale*Vector.ofValues (beamViewscreenLoadHeight/2, beamViewscreenLoadHeight/2);
        var topLeft = currentState.screenLoadOrigin - outerRadiusInScreenPixels;
        var bottomRight = currentState.screenLoadOrigin + outerRadiusInScreenPixels;
        return rectangle.ofPoints (topLeft, bottomRight); 
      }
    }


    protected override void renderInTouchRectangle (IGraphics g, Pen pen) {
      // The radii are 0.6, 0.1 and 0.25 of the scaled load height, so height 20 at scale 2 gives
      // 24, 4 and 10 pixels.
      double outerRadius = 0.6*beamViewscreenLoadHeight* currentState.screenScale;
      double innerRadius = 0.1*beamViewscreenLoadHeight* currentState.screenScale ;
      double middleRadius = 0.25*beamViewscreenLoadHeight* currentState.screenScale ;
      var origin = screenLoadOriginTransformedForStretchy;
      // Each box starts at origin minus the radius on both axes, with a side of twice the radius,
      // so the circle is centred on origin.
      g.DrawEllipse(null, rectangle.atLocationWithSize (origin-innerRadius, 2*new Vector (innerRadius, innerRadius)));
      g.DrawEllipse(null, rectangle.atLocationWithSize (origin-middleRadius, 2*new Vector (middleRadius, middleRadius)));
      g.DrawEllipse(null, rectangle.atLocationWithSize (origin-outerRadius, 2*new Vector (outerRadius, outerRadius)));
      g.Stroke(pen);
    }

    /// <summary>
    /// Empty: this support shows no result labels above or below the beam.
    /// </summary>
    public override void layoutTopLabels(IG graphicsFactory, double largeLabelBaseline, LabelLayout stringLineLayout) {
    }

    public override void layoutBottomLabels(IG graphicsFactory, double largeLabelBaseline, LabelLayout stringLineLayout) {
    }
  }
}
