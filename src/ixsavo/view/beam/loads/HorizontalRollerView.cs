using strings = ixtaro.strings;
using jalrofen.drawing;
using jalrofen.vectors;
using ixtaro;
#if(UNITY)
using UnityEngine;
#else
#endif
using jalrofen.app;
using beamer.common.render;
using jalrofen.apps.nls;
using ixsavo.view.beam.labelicon;

namespace ixsavo.view.beam.loads {
  class HorizontalRollerView :LoadView {
    override internal string Label { get => nl.strings/strings.deflection_loads.horizontal_roller; }

    double halfLength => 0.5*(beamViewscreenBeamHalfThickness + beamViewscreenLoadHeight)*currentState.screenScale;

    double halfWidth => 2*innerRadius;

    double innerRadius => 0.1 * beamViewscreenLoadHeight * currentState.screenScale;

    public override rectangle renderRectangle { 
      get {
        var size = (halfLength, this.halfWidth);
        var topLeft = currentState.screenLoadOrigin - size;
        var bottomRight = currentState.screenLoadOrigin + size;
        return rectangle.ofPoints(topLeft, bottomRight);
      }
    } 

    public HorizontalRollerView() {
      forceYResultController = new BeamObjectLabelController {
        onInvalidate = () => beamView.controller.invalidate(),
        Label = {
          iconRenderingDelegate = showForceLabelIcon
        }
      };
    }

    protected override void renderInTouchRectangle (IGraphics g, Pen pen) {
      var origin = screenLoadOriginTransformedForStretchy;
      g.DrawLine(null, (point)(origin+(-halfLength,-halfWidth)), (point)(origin+(halfLength,-halfWidth)));
      g.DrawLine(null, (point)(origin+(-halfLength,halfWidth)), (point)(origin+(halfLength,halfWidth)));
      g.DrawEllipse(null, rectangle.atLocationWithSize (screenLoadOriginTransformedForStretchy-innerRadius, 2*new Vector (innerRadius, innerRadius)));
      g.Stroke(pen);
    }

    public override void layoutTopLabels(IG graphicsFactory, double largeLabelBaseline, LabelLayout stringLineLayout) {
      var isFocused = renderState==RenderState.focused;
      var allMarkerSetups = new[] { (
          forceYResultLabel, (IBeamObjectLabelController)forceYResultController,
          isFocused
          ) };

      LoadLabelTypesetter.layoutAndStyleMarkers(this, allMarkerSetups, graphicsFactory, new label_typesetting {
        tail = null,
        x = currentState.screenLoadOrigin.X,
        labelCenterline = largeLabelBaseline,
        stringLineLayout = stringLineLayout,
        y = beamView.beamCenter-1.35*Presentation.Current.RowHeight
      });
    }

    public override void layoutBottomLabels(IG graphicsFactory, double largeLabelBaseline, LabelLayout stringLineLayout) {
    }

    void showForceLabelIcon(IGraphics g, label_settings settings, Vector location, Vector size) {
      new ForceLabelIcon().draw(g, settings, location, size, forceYResultLabel?.reactionResultSign??1);
    }
  }
}
