/*
 * Renders a spring support on the beam as a zigzag and sets up its label controllers for the
 * vertical and horizontal reaction forces, the vertical displacement and the spring constant. The
 * zigzag grows with the gap between the load origin and the beam centre, so the spring stretches
 * when it is drawn away from the centreline. Result labels go through the top-label pass and the
 * spring-constant label through the bottom pass. Every controller invalidates through the beam
 * view's controller, so beamView must be set before any invalidation.
 */
using System;

using jalrofen.apps.nls;
using jalrofen.app;
using jalrofen.vectors;
using jalrofen.drawing;
using ixtaro.numerics;
using jalrofen.config;

using beamer.common.render;


using ixsavo.view.app;


using ixsavo.view.beam.labelicon;

namespace ixsavo.view.beam.loads {
    class SpringSupportView : LoadView {
        
        internal override string Label => nl.strings / ixtaro.strings.deflection_loads.spring_support;

        /// <summary>
        /// This is the base size of the spring. With a half thickness of 4, a load height of 12 and
        /// a scale of 1 it is 0.375 × 16 = 6.
        /// </summary>
        double size => 0.375 * (beamViewscreenBeamHalfThickness + beamViewscreenLoadHeight) * currentState.screenScale;

        public override rectangle renderRectangle {
            get {
                // The rectangle spans size above and below the origin and has zero width.
                var a = currentState.screenLoadOrigin - Vector.ofValues( 0, size );
                var b = currentState.screenLoadOrigin + Vector.ofValues( 0, size );
                return rectangle.ofPoints( a, b );
            }
        }

        public SpringSupportView() : base() {
            // The icon's arrow direction follows the reaction result's sign, falling back to +1
            // when the label or its sign is null.
            forceYResultController = new() {
                onInvalidate = () => {
                    beamView!.controller.invalidate();
                },
                Label = {
                    iconRenderingDelegate = ( g, settings, location, size ) => {
                        var Icon = new ForceLabelIcon();
                        Icon.draw(
                            g: g,
                            _settings: settings,
                            location: location,
                            size: size,
                            screenSign: this.forceYResultLabel?.reactionResultSign ?? +1
                        );
                    }
                }
            }
            ;
            // This uses the same +1 fallback as the vertical force, but with the horizontal arrow
            // icon.
            forceXResultController = new() {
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
            springConstantLabelController = new SpringConstantLabelController {
                onInvalidate = () => {
                    beamView!.controller.invalidate();
                }
            };
            displacementYResultController = new () {
                onInvalidate = () => {
                    beamView!.controller.invalidate();
                }
            };
        }

        protected override void renderInTouchRectangle( IGraphics g, Pen pen ) {
            Vector fixedEnd = screenLoadOriginTransformedForStretchy;
            // On the centreline, the moving end is placed at the beam centre measured from the
            // touch rectangle's top. Otherwise both ends coincide and the stretch sh is zero.
            Vector movingEnd = isOnBeamCenterline && beamView != null ? 
            Vector.ofValues( fixedEnd.X, beamView.screenBeamCenter - touchRectangle.A.Y ) : 
            fixedEnd;

            var sh = Math.Abs( movingEnd.Y - fixedEnd.Y );

            var r = size;

            var c = 1.5 * size;

            // The total height is the unstretched spring, 2c, plus the stretch. Size 6 and sh 0
            // give c = 9 and h = 18.
            var h = 2 * c + sh;

            // end1 takes the smaller y of the two ends, so the zigzag is laid out in increasing y
            // from it.
            var end1 = fixedEnd.Y > movingEnd.Y ? movingEnd : movingEnd + Vector.ofValues( 0, -sh );

            // Each pass draws one left-right-left zag of height ds = h / 4, starting ds after the
            // previous one, so the zags join end to end. The first stroke of pass 0 and the last
            // stroke of pass 3 are held at 0.7 ds, so the ends run straight across. With size 6
            // and sh 0 the spring spans end1.Y − 6.75 to end1.Y + 6.75 and is 4.8 wide.
            for ( int i = 0; i < 4; i++ ) {
                var t = i / 4f;
                var ds = h / 4;
                var halfWidth = 0.4 * r;
                var notchInset = 0.2;
                var s = Vector.ofValues( end1.X, end1.Y - c + t * h - notchInset * ds );
                g.DrawLine( null, (point) ( s + new Vector( -halfWidth, ds * ( i == 0 ? 0.5f + notchInset : 0 ) ) ), (point) ( s + new Vector( halfWidth, ( 0.5f + notchInset ) * ds ) ) );
                g.DrawLine( null, (point) ( s + new Vector( halfWidth, ( 0.5f + notchInset ) * ds ) ), (point) ( s + new Vector( -halfWidth, ds * ( i == 3 ? 0.5f + notchInset : 1 ) ) ) );
            }

            // The lines go in with a null pen, and this single Stroke call after the loop supplies
            // pen.
            g.Stroke( pen );
        }
        public override void layoutTopLabels( IG graphicsFactory, double largeLabelBaseline, LabelLayout stringLineLayout ) {
            // Each result label gets its layout flag only while the support has focus.
            bool isFocus = renderState == RenderState.focused;
            var info = new(
                results_label? label,
                IBeamObjectLabelController controller,
                bool layout
            )[] {
            (
                displacementYResultLabel,
                displacementYResultController,
                isFocus
            ),
            (
                forceYResultLabel,
                forceYResultController,
                isFocus
            ),
            (
                forceXResultLabel,
                forceXResultController,
                isFocus
            )
         };
            // All three labels share one typesetting context at the support's x, with y at
            // beamCenter minus 1.35 row heights.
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

        public override void layoutBottomLabels( IG graphicsFactory, double largeLabelBaseline, LabelLayout stringLineLayout ) {
            bool isFocus = renderState == RenderState.focused;
            var info = new(
                results_label? label,
                IBeamObjectLabelController controller,
                bool layout
            )[] {
            (
                springConstantLabel,
                springConstantLabelController,
                isFocus
            )
         };
            // The spring-constant label uses the same context values as the top labels, including
            // y.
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
    }
}
