/*
 * Extension methods on LoadView that draw its rounded bounding box and its text label. Both read
 * colours and fonts from the owning beam view's stylesheet. The box is drawn through
 * renderApplyingTransforms, so it picks up the same translation and drag stretch as the load
 * glyph.
 */
using beamer.common.render;
using jalrofen.app;
using jalrofen.drawing;
using jalrofen.vectors;
using ixsavo.view.app;
using ixsavo.view.beam;

namespace ixsavo.view.beam.loads
{
    static class LoadDrawingHelper
    {
        internal static void drawBoundingBox(this LoadView loadView, IGraphics g) {
            var stylesheet = loadView.beamView.stylesheet;
            // The box is drawn at half alpha by default and at full stylesheet colour only when
            // the load is focused, or is preselected while sitting on the beam centerline.
            var color = stylesheet.boundingBoxColor.modulateAlpha(0.5);
            if (loadView.renderState == RenderState.focused || (loadView.isPreselected && loadView.isOnBeamCenterline))
            {
                color = loadView.beamView.stylesheet.boundingBoxColor;
            }
            var corner = ShafterPresentation.Current.CornerRadius;

            // The region starts at the zero vector and has the touch rectangle's size, because
            // renderApplyingTransforms has already translated the origin to the touch rectangle's
            // top-left.
            var diagonal = loadView.touchRectangle.B - loadView.touchRectangle.A;
            var boundingBoxRegion = rectangle.atLocationWithSize(Vector.dim2, diagonal);
            var brush = color.asBrush();
            brush.classes = new[] { "bounding-box", loadView.cssClass};

            // The pre-stretch action is empty, so the box is drawn only once, after any drag
            // scaling is applied.
            loadView.renderApplyingTransforms(g, _ => { }, _g => g.FillRoundedRectangle(brush, boundingBoxRegion, corner));
        }

        static public void drawLoadLabel(this LoadView loadView, IG graphicsFactory, IGraphics g)
        {
            label_settings settings = (new label_settings()
            {
                Font = loadView.beamView.stylesheet.title.Font,
                Foreground = loadView.beamView.stylesheet.title.ForegroundColor.Value,
                PaddingX = 8,
                PaddingY = 1,
                cornerRadius = Presentation.Current.CornerRadius,
                centeredX = true
            });

            var text = loadView.Label;
            var labelSize = beamer.view.drawing.EngineeringDrawing.MeasureLabelPrecise(graphicsFactory, text, settings);

            // A distributed load's label is centred between its two screen origins. Any other load
            // uses its single origin; for example, origins at x 100 and 300 give 200.
            double x = loadView is DistributedForceView ?
                0.5 * (loadView.currentState.screenLoadOrigin.X + loadView.currentState.screenLoadOrigin2.X) :
                loadView.currentState.screenLoadOrigin.X;
            // The label sits four row heights below the beam's screen centre line.
            double y = loadView.beamView.screenBeamCenter + 4 * Presentation.Current.RowHeight;

            // The centred x is adjusted against the beam's end x values before drawing, using the
            // width measured just above.
            beamer.view.drawing.EngineeringDrawing.adjustCenteredLabelLocation(ref x, labelSize.Width, loadView.beamView.beamA.X, loadView.beamView.beamB.X);
            beamer.view.drawing.EngineeringDrawing.DrawLabel(g, text, Vector.ofValues(x, y), settings, labelSize);
        }
    }
}
