/*
 * Binds an editable numpad label to the angle of the controlled model. It reads through
 * Load.getAngleNumpadState and writes through Load.setAngle, then notifies the owning controller.
 * The model is cast to HasAngle through object, so a model that does not implement HasAngle throws
 * InvalidCastException on read or write.
 */
using System;
using ixtaro.numerics;
using ixsavo.model;
using ixsavo.model.design.loads;
using ixsavo.view.beam.loads;
using ixsavo.view.beam.controller.edit;
using ixsavo.view.numpad;

namespace ixsavo.view.beam.controller
{
    internal class AngleLabelController : BindableLabelController, IBeamObjectLabelController, IBeamViewLabelController
    {
        public LoadOrSupportInteractionController viewModelController { get; set; }
        public Action onInvalidate { get; set; }

        public bool allowEditing => true;

        /// <summary>
        /// Both flags always read true; assigning either one throws NotSupportedException.
        /// </summary>
        public override bool enableFlipSignButton { set => throw new NotSupportedException(); get => true; }
        public override bool displayNegativeSign { set => throw new NotSupportedException(); get => true; }

        public override NumpadState readFromModel()
        {
            return Load.getAngleNumpadState((HasAngle)(object)viewModelController.Model);
        }

        public override void writeToModel(double? nullableValue, double descriptionValue, unit_info units)
        {
            // A cleared entry (null) is passed on as null; otherwise the value takes the units the
            // numpad reports. onLabelValueChange then fires the beam controller's modelChanging.
            Load.setAngle((HasAngle)(object)viewModelController.Model, nullableValue.HasValue ? nullableValue.Value.withUnitsOf(units) : null);
            viewModelController.onLabelValueChange();
        }

        public override void invalidate()
        {
            // onInvalidate must be set before this is called.
            onInvalidate.Invoke();
        }
    }
}
