using System;
using beamer.common.render;
using strings = ixtaro.strings;
using jalrofen.apps.nls;
using jalrofen.drawing;
using jalrofen.vectors;
using ixtaro;
#if(UNITY)
using UnityEngine;
#else
#endif
using jalrofen.app;
using System.Runtime.CompilerServices;
using ixsavo.view.beam.controller;
using ixsavo.view.beam.labelicon;

namespace ixsavo.view.beam.loads {
  class ForceView : LoadView {
    override internal string Label { get => nl.strings/strings.deflection_loads.point_load; }

    public override rectangle renderRectangle {
      get {  
        double unscaledLength = unscaledArrowHeight * currentState.screenScale;

        double rotation = currentState.screenSign < 0 ? currentState.angle : Math.PI - currentState.angle;

        double horizontalOffset = unscaledLength*Math.Cos(rotation);   
        double verticalOffset = unscaledLength*Math.Sin(rotation);   

        Vector tipToArrowhead = screenLoadOriginRecentered 
           + (horizontalOffset>=0? 0 : horizontalOffset, currentState.screenSign*verticalOffset);  
        Vector arrowheadToTip = screenLoadOriginRecentered + (horizontalOffset<=0? 0 : horizontalOffset, 0 );   

        return rectangle.ofPoints(tipToArrowhead, arrowheadToTip);
      }
    } // returns value in screen coords

    double recenteringHeight => 
      isTrimmedOff? 0 : unscaledArrowHeight * currentState.screenScale * currentState.screenTouchDistanceToBeam.fractionalDistanceToBeamOverall;

    protected override Vector screenLoadOriginRecentered {
      get { var offset = currentState.screenSign * 0.5*recenteringHeight;
        return currentState.screenLoadOrigin - (0, offset );
      }
    }

    // screen location of the tip
    public override void setReadOnlyProperties (){
      base.setReadOnlyProperties ();

      var unscaledLength = unscaledArrowHeight * currentState.screenScale;
      
      var originRecentered = currentState.screenLoadOrigin.Y - currentState.screenSign*0.5*unscaledLength * currentState.screenTouchDistanceToBeam.fractionalDistanceToBeamOverall;
      
      currentState.screenLoadTip.Y = originRecentered + currentState.screenSign*unscaledLength;
    }

    double unscaledArrowHeight => beamViewscreenLoadHeight + beamViewscreenBeamHalfThickness;

    public ForceView () {
      magnitudeLabelController = new BeamObjectLabelController {
        MarkerType = MarkerType.Magnitude1,
        Label = {
          iconRenderingDelegate = (g, settings, location, size) => {
              new ForceLabelIcon().draw(g, settings, location, size, currentState.screenSign);
            } 
          },
        onInvalidate = () => beamView.controller.invalidate()
      };

      angleLabelController = new AngleLabelController {
        onInvalidate = () => this.beamView.controller.invalidate()
        };
    }

    protected override void renderInTouchRectangle (IGraphics g, Pen p) {
      drawForce (g, p, screenLoadOriginTransformedForStretchy.X, screenLoadOriginTransformedForStretchy.Y, currentState.screenSign, unscaledArrowHeight * currentState.screenScale, currentState.angle);
    }

    public static (point tip, point tail) drawForce (IGraphics g, Pen pen, double x, double y, double sign, double arrowHeight, double rot = Math.PI/2) {
      var rotation = Matrix.Translation (-x, -y) * Matrix.RotationZ (Math.PI/2-rot) * Matrix.Translation (x, y);

      // draw the line:
      var yShiftedUpHalfPenWidth = sign*pen.Width/2;
      var lowestPointOnArrow = new point (x, y + yShiftedUpHalfPenWidth) * rotation;
      var highestPointOnArrow = new point (x, y + sign*arrowHeight) * rotation;
      g.DrawLine (null, lowestPointOnArrow, highestPointOnArrow);

      // draw the arrowhead:
      var unit = arrowHeight/40;
      var arrowTipY = y + yShiftedUpHalfPenWidth;

      g.DrawLines (null, new point[] {
        // left point of arrowhead:
        new point (x - 6*unit, y + sign*(unit*10)+yShiftedUpHalfPenWidth) * rotation, new point (x, arrowTipY) * rotation,
        // right point of arrowhead:
        new point (x + 6*unit, y + sign*(unit*10)+yShiftedUpHalfPenWidth) * rotation});
      g.Stroke(pen);

      return (lowestPointOnArrow, highestPointOnArrow);
    }


    public override void layoutTopLabels(IG graphicsFactory, double largeLabelBaseline, LabelLayout stringLineLayout) {
      var allMarkerSetups = new[] { (
          magnitudeLabel, (IBeamObjectLabelController)magnitudeLabelController,
          true
          )
        };

      LoadLabelTypesetter.layoutAndStyleMarkers(this, allMarkerSetups, graphicsFactory, new label_typesetting {
        tail = getTailForLabel (7),
        x = currentState.screenLoadOrigin.X,
        labelCenterline = largeLabelBaseline,
        stringLineLayout = stringLineLayout
      });
    }

    public override void layoutBottomLabels(IG graphicsFactory, double largeLabelBaseline, LabelLayout stringLineLayout) {
      var allMarkerSetups = new[] { (
          angleLabel, angleLabelController,
          renderState == RenderState.focused
          )
        };

      LoadLabelTypesetter.layoutAndStyleMarkers(this, allMarkerSetups, graphicsFactory, new label_typesetting {
        tail = getTailForLabel (7),
        x = currentState.screenLoadOrigin.X,
        labelCenterline = largeLabelBaseline,
        stringLineLayout = stringLineLayout
      });
    }

    Vector getTailForLabel (double additionalSpacing) {
      var arrowLength = (unscaledArrowHeight + additionalSpacing) * currentState.screenScale;
      var rotation = currentState.angle;

      // recompute the tip's position with only the screen loadOrigin location
      var horizontalOffset = -currentState.screenSign * arrowLength * Math.Cos(rotation);
      var verticalOffset = -currentState.screenSign * arrowLength * Math.Sin(rotation);

      return screenLoadOriginRecentered + (horizontalOffset,-verticalOffset);
    }
  }
}
