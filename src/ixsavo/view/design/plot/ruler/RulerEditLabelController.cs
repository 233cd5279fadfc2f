/*
 * Binds one ruler label to the numpad, translating between the shared ruler position and the
 * distance that label shows. A left label shows the distance from xMin, and a right label shows
 * the distance to the far end, xSpan minus that. Both write into the same RulerPseudoModel reached
 * through diagramsView, so diagramsView must be set before any read or write. After each write
 * onLabelValueChanged is called.
 */
using jalrofen.drawing;
using ixsavo.view.beam;
using ixsavo.view.design.numpad;
using ixsavo.view.numpad;
using ixsavo.view.min;
using ixsavo.view.min.plot;
using System;
using ixsavo.model.design.loads;
using ixtaro.numerics;
using jalrofen.utils;
using static ixtaro.numerics.ValueWithUnitsExtensions;
namespace ixsavo.view.design.plot.ruler
{
    class RulerEditLabelController : BindableLabelController, ISelectableController
    {
        public DiagramsView diagramsView { get; set; }
        public Action onInvalidate { get; set; }
        public Action onLabelValueChanged { get; set; }

        /// <summary>
        /// The numpad's upper bound, taken as set by the owner.
        /// </summary>
        public value_with_units maxValue { get; set; }
        public bool isRightSideLabel { get; set; }

        private RulerPseudoModel rulerModel => diagramsView.rulerView.rulerModel;

        public override void invalidate()
        {
            // will force a re-draw of everything, but this isn't
            // wired to a model so control would wrest back to
            // values as they are in the document.

            onInvalidate();
        }

        public override void writeToModel(double? nullableValue, double nonNullableValue, unit_info units)
        {
            // The entry is converted to default units and clamped to 0..xSpan, so with an xSpan of
            // 10 an entry of 12 becomes 10.
            var valueInDefaultUnits = nonNullableValue.withUnitsOf(units);
            var newPosition = valueInDefaultUnits.ValueInDefaultUnits;
            var clampedNewPosition = newPosition.clamp(0, diagramsView.xSpan);
            // Left side: the position is xMin plus the entry, shown in the units that were
            // entered.
            if (!isRightSideLabel)
                rulerModel.position = 
                    (clampedNewPosition  + this.diagramsView.xMin)
                            .withDisplayUnitsOf(valueInDefaultUnits.UserUnits);
            else { 
                // Right side mirrors the entry: with xMin 2, xSpan 10 and an entry of 3, the
                // position becomes 2 + 10 - 3 = 9. It keeps the position's own display units and
                // stores the entered units separately for this label.
                rulerModel.position = 
                    (diagramsView.xSpan - clampedNewPosition + this.diagramsView.xMin)
                            .withDisplayUnitsOf(rulerModel.position.UserUnits);
                rulerModel.rightSideDisplayUnits = valueInDefaultUnits.units;
            }

            onLabelValueChanged();
        }

        public override NumpadState readFromModel()
        {
            // Distance from the span start in default units: position 9 with xMin 2 gives 7, which
            // a right label shows as 10 - 7 = 3.
            var v2 = rulerModel.position.ValueInDefaultUnits - diagramsView.xMin;

            // this reconstructs the value as displayed.

            var preferredUnitsForGivenMeasurement = 
                    isRightSideLabel ? 
                        (diagramsView.xSpan - v2).withDisplayUnitsOf(rulerModel.rightSideDisplayUnits) :
                        v2.withDisplayUnitsOf(rulerModel.position.UserUnits);
            return new NumpadState
            {
                // the ruler is always measured in length. it's the reference line for the diagrams.

                MinValue = 0.0.withUnitsOf(MeasurementType.Length),

                MaxValue = maxValue,

                value = preferredUnitsForGivenMeasurement
            };
        }
    }
}
