/*
 * Binds a numeric label to a constraint's springConstantY. readFromModel builds the numpad state,
 * writeToModel stores the entered value and notifies the interaction controller, and invalidate
 * forwards to onInvalidate, which must be set beforehand.
 */
using System;
using jalrofen.app;
using jalrofen.vectors;
using ixtaro.numerics;
using ixsavo.model.design;
using ixsavo.model.design.loads;
using ixsavo.view.beam.controller;
using ixsavo.view.numpad;

namespace ixsavo.view.beam
{
  class SpringConstantLabelController : BindableLabelController, IBeamObjectLabelController
  {
    ConstraintModel model => (ConstraintModel) viewModelController.Model;

    public LoadOrSupportInteractionController viewModelController { get; set; }
    public bool allowEditing => true;
    public Action onInvalidate { get; set; }

    public override NumpadState readFromModel()
    {
      // Requires viewModelController to be a SinglePointController, because the result of the cast
      // is dereferenced.
      var config = (viewModelController as SinglePointController).beamView.userUnits;
      // When springConstantY is null, the fallback is 0 times the user's force_density unit.
      var springConstantY = model.springConstantY ?? 0 * config["force_density"];
      return new NumpadState()
      {
        MinValue = 0d.withUnitsOf(springConstantY.units),
        onValidate = validateSpringConstant,
        value = springConstantY
      };
    }

    public override void writeToModel(double? a, double nonNullableValue, ixtaro.numerics.unit_info units)
    {
      var val = (nonNullableValue).withUnitsOf(units);
      model.springConstantY = val;
      viewModelController.onLabelValueChange();
    }

    public override void invalidate()
    {
      onInvalidate();
    }

    public static bool validateSpringConstant(ixtaro.numerics.value_with_units value) => (double)value > 0;
  }
}
