/*
 * Renders a vertical roller support as two parallel vertical lines with a small circle between
 * them, sized from the beam's half thickness and load height. Only a horizontal reaction force
 * label is attached, and it is laid out in the top-label pass. The bottom-label pass does nothing.
 * The controller invalidates through the beam view's controller, so beamView must be set by then.
 */
using jalrofen.app;
using jalrofen.apps.nls;
using jalrofen.vectors;
using jalrofen.drawing;
using ixtaro.numerics;


using ixsavo.view.app;
using beamer.common.render;


using ixsavo.view.beam.labelicon;

namespace ixsavo.view.beam.loads {
    class VerticalRollerView : LoadView {
        internal override string Label => nl.strings / ixtaro.strings.deflection_loads.vertical_roller;

        /// <summary>
        /// With a half thickness of 4, a load height of 12 and a scale of 1, halfLength = 8,
        /// innerRadius = 1.2 and halfWidth = 2.4.
        /// </summary>
        double halfLength => 0.5 * ( beamViewscreenBeamHalfThickness + beamViewscreenLoadHeight ) * currentState.screenScale;
        double halfWidth => 2 * innerRadius;
        double innerRadius => 0.1 * beamViewscreenLoadHeight * currentState.screenScale;

        public override rectangle renderRectangle {
            get {
                // The rectangle extends halfWidth and halfLength to each side of the origin, which
                // makes it 4.8 by 16 in the example above.
                var ( dx, dy ) = ( halfWidth, halfLength );
                var a = currentState.screenLoadOrigin - ( dx, dy );
                var b = currentState.screenLoadOrigin + ( dx, dy );
                return rectangle.ofPoints( a, b );
            }
        }

        public VerticalRollerView() : base() {
            // MarkerType.None is set on this controller, unlike the spring support's force
            // controllers. Its icon's arrow follows the reaction sign and uses +1 when none is
            // known.
            forceXResultController = new() {
                MarkerType = MarkerType.None,
                onInvalidate = () => {
                    beamView!.controller.invalidate();
                },
                Label = {
                    iconRenderingDelegate = ( g, settings, location, size ) => {
                        var Icon = new HorizontalForceLabelIcon();
                        Icon.draw(
                            g: g,
                            _settings: settings,
                            location: location,
                            size: size,
                            screenSign: this.forceXResultLabel?.reactionResultSign ?? +1
                        );
                    }
                }
            }
            ;

        }

        protected override void renderInTouchRectangle( IGraphics g, Pen pen ) {
            var c = screenLoadOriginTransformedForStretchy;
            // The two lines sit halfWidth either side of the centre and span halfLength above and
            // below it.
            g.DrawLine( null, (point) ( c + ( -halfWidth, -halfLength ) ), (point) ( c + ( -halfWidth, halfLength ) ) );
            g.DrawLine( null, (point) ( c + ( halfWidth, -halfLength ) ), (point) ( c + ( halfWidth, halfLength ) ) );
            // The circle's bounding box is offset by innerRadius from the centre and has side 2 ×
            // innerRadius, which centres the circle on the load origin.
            g.DrawEllipse( null, rectangle.atLocationWithSize( screenLoadOriginTransformedForStretchy - innerRadius, 2 * new Vector( innerRadius, innerRadius ) ) );
            g.Stroke( pen );
        }

        public override void layoutTopLabels( IG graphicsFactory, double largeLabelBaseline, LabelLayout stringLineLayout ) {
            // The force label's layout flag follows focus, and the label is typeset at the
            // support's x with y at beamCenter minus 1.35 row heights.
            bool isFocus = renderState == RenderState.focused;
            var info = new(
                results_label? label,
                IBeamObjectLabelController controller,
                bool layout
            )[] {
            (
                forceXResultLabel,
                forceXResultController,
                isFocus
            )
         };
            LoadLabelTypesetter.layoutAndStyleMarkers(
                    targetView: this,
                    info: info,
                    graphicsFactory: graphicsFactory,
                    context: new label_typesetting {
                        tail = null,
                        x = currentState.screenLoadOrigin.X,
                        labelCenterline = largeLabelBaseline,
                        stringLineLayout = stringLineLayout,
                        y = beamView.beamCenter - 1.35 * Presentation.Current.RowHeight
                    }
                );
        }

        public override void layoutBottomLabels( IG graphicsFactory, double largeLabelBaseline, LabelLayout stringLineLayout ) { }
    }
}
