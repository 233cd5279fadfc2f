/*
 * Lays out and draws the dimension line and the editable length label for a beam. layout must run
 * before draw and getLabelControllers, because it sets the visibility flag, the line ends and the
 * label position that those two methods read.
 */
using System;
using jalrofen.config;
using jalrofen.drawing;
using jalrofen.vectors;
using ixsavo.view.app;

using ixsavo.view.beam;
using ixtaro.numerics;


using ixsavo.view.numpad;

namespace ixsavo.view.beam.length {
    class BeamLengthView {
        readonly BeamLengthLabelController beamLengthLabelController;
        readonly LineMarker beamLengthLine = new LineMarker { pen = new Pen { Color = ShafterPresentation.Current.dimensionLineColor, Width = 1 } };

        readonly BeamView _beamView;

        bool isVisible;

        /// <summary>
        /// The label is drawn only when the line is at least this many times as wide as the label's
        /// text.
        /// </summary>
        public const double LABEL_CROWDING_FACTOR = 1.5;

        public BeamLengthView( BeamView beamView ) {
            _beamView = beamView;
            this.beamLengthLabelController = new BeamLengthLabelController { beamView = beamView };
        }

        public void layout( double x1, double x2, double y ) {
            // The view is visible only when nothing is selected. With no controller the comparison
            // against true still yields visible.
            isVisible = _beamView.controller?.isSomethingSelected() != true;
            beamLengthLine.x1 = x1;
            beamLengthLine.x2 = x2;
            beamLengthLine.y = y;
            var x = (double) ( ( x1 + x2 ) / 2 );
            // When the label is enabled, the stylesheet is cascaded with whether this label is
            // selected and whether it is preselected. Otherwise the small style is used.
            stylesheet beamLengthLabelStylesheet = _beamView.enableBeamLengthLabel ?
                _beamView.stylesheet.cascade(
                    _beamView.controller?.selectedMarker == this.beamLengthLabelController,
                    _beamView.controller?.Preselection == this.beamLengthLabelController
                )
                : _beamView.stylesheet.small;
            // styleMarker takes x by ref and may move it, so the label location is set from x only
            // after this call.
            LengthLabelLayoutView.styleMarker(
                graphicsFactory: _beamView.graphicsFactory,
                marker: beamLengthLabelController,
                value: beamLengthLabelController.modelValue,
                labelX: ref x,
                stylesheet: beamLengthLabelStylesheet,
                left: _beamView.beamA.X,
                width: _beamView.ScreenSize.X,
                notation: _beamView.notation,
                maxPrecision: _beamView.enableBeamLengthLabel
                );
            beamLengthLabelController.Label.nextState.labelRenderInfo.location = Vector.ofValues( x, this.beamLengthLine.y );
        }

        public void draw( IGraphics g ) {
            if ( !isVisible ) return;
            if ( _beamView.enableBeamLengthLabel ) {
                beamLengthLine.draw( g );
            }

            var w = beamLengthLine.x2 - beamLengthLine.x1;
            // With a text width of 30 the line must be at least 45 wide. A 40-wide line hides the
            // label while the line itself still draws.
            if ( LABEL_CROWDING_FACTOR * beamLengthLabelController.Label.nextState.textRunSize.X > w ) return;
            beamLengthLabelController.Label.draw( g );
        }

        public IBindableLabelController[] getLabelControllers() {
            return isVisible && _beamView.enableBeamLengthLabel ? new IBindableLabelController[] { beamLengthLabelController } : Array.Empty<IBindableLabelController>();
        }

    }
}
