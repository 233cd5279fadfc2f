/*
 * Binds the beam-length label to the numeric pad. It reads the current length into a NumpadState
 * and passes an edited value to the beam view's controller. beamView must be set before any member
 * is used.
 */
using jalrofen.apps.nls;
using jalrofen.vectors;
using ixtaro.numerics;
using jalrofen.app;
using jalrofen.config;


using ixsavo.view.numpad;
using ixsavo.view.app;


using ixsavo.model.design;

namespace ixsavo.view.beam.length {
    class BeamLengthLabelController : BindableLabelController, IBeamViewLabelController {
        public BeamView? beamView { get; set; }

        IBeamSetupModel model => beamView!.designModel;

        /// <summary>
        /// The view's own beamLength takes priority over the design model's value. If both are
        /// null, .Value throws InvalidOperationException.
        /// </summary>
        public new value_with_units modelValue => ( beamView!.beamLength ?? model.beamLength ).Value;

        public new bool allowEditing => true;

        public override NumpadState readFromModel() {
            // MinValue is null when the view has no controller, and the value and units are both
            // given in user units.
            var result = new NumpadState {
                MinValue = beamView!.controller?.minimumBeamLength,
                _value = this.modelValue.ValueInUserUnits,
                units = this.modelValue.UserUnits,
            };
            return result;
        }

        public override void invalidate() { beamView!.controller!.invalidate(); }

        public override void writeToModel( double? _, double nonNullableValue, unit_info units ) {
            // The edited number is rebuilt with the chosen units before it reaches the controller.
            var result = nonNullableValue.withUnitsOf( units );
            beamView!.controller!.onBeamLengthChanged( result );
        }
    }
}
