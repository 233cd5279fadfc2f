/*
 * Links a numeric label to one dimension of a cross-section shape through a binding. Reading takes
 * the bound value and converts it to the user's dimension units when it has no display units, with
 * a minimum of zero. Writing first applies the new value to a cloned shape and computes its
 * section properties. The value reaches the live model through updateModel only if the resulting
 * shape passes every check.
 */
using System;
using beamer.model.crosssection;
using beamer.model.crosssection.binding;
using jalrofen.utils;
using ixtaro.numerics;
using ixsavo.view.beam;
using ixsavo.view.client;
using ixsavo.view.design.controller;
using ixsavo.view.numpad;

namespace ixsavo.view.design.shapeeditor
{
    class CrossSectionLabelController : BindableLabelController
    {
        /// <summary>
        /// The binding's getter and write are used on this model and on clones of it.
        /// </summary>
        public (CrossSectionModel model, Binding binding) modelBinding { get; set; }
        public Action<value_with_units> updateModel { get; set; }
        public Func<(CrossSectionModel value, int shapeIndex)> getCloneOfCurrentShapeModel { get; set; }
        public Action onInvalidate { get; set; }
        public BeamDesignViewController designViewController { get; set; }

        public override NumpadState readFromModel()
        {
            var value = modelBinding.binding.getter(modelBinding.model);
            return new NumpadState
            {
                value = value.displayUnits is not null
                    ? value
                    : value.losslessConvertToUserUnits("dimensions", designViewController.userUnits),
                MinValue = 0d.withUnitsOf(value.UserUnits)
            };
        }

        public override void invalidate() => onInvalidate();

        public override void writeToModel(double? a, double nonNullableValue, unit_info units)
        {
            var newValue = new value_with_units(nonNullableValue, units, units);
            // Negative dimensions are dropped without any change.
            if (newValue.value < 0)
            {
                return;
            }
            var (propsResult, selfint) = computePropsWithNewValue(in newValue);
            var totalPropResult = propsResult.total;
            // Treated as a flip when either area is flipped; area2Flipped is counted only when it
            // is exactly true.
            var flipMoment = propsResult.area_props.area1Flipped || propsResult.area_props.area2Flipped is true;
            // Rejects a self-intersecting or flipped shape, a non-positive or NaN area or moment
            // of inertia, and an area or moment that fails isLargerThanDecimal after scaling by
            // 10e5 or 10e11. Any of these leaves the model as it was, with no message.
            var lengthExceeds = selfint || flipMoment || propsResult.area_props.area <= 0
                            || propsResult.area_props.area.isNotANumber()
                            || (propsResult.area_props.area * 10e5).isLargerThanDecimal()
                            || totalPropResult.Ix <= 0
                            || totalPropResult.Ix.isNotANumber()
                            || (totalPropResult.Ix * 10e11).isLargerThanDecimal()
                            || totalPropResult.Iy <= 0
                            || totalPropResult.Iy.isNotANumber()
                            || (totalPropResult.Iy * 10e11).isLargerThanDecimal();

            if (lengthExceeds)
            {
                return;
            }
            updateModel(newValue);
        }

        private (beamer.model.calculation.computed_shape_property_results, bool)
            computePropsWithNewValue(in value_with_units value)
        {
            // The clone lets the candidate value be tried without touching the live model.
            var (model, shapeIndex) = getCloneOfCurrentShapeModel();
            modelBinding.binding.write(model, value);
            return (CrossSectionApi.computePropertiesPrecise(in model, shapeIndex),
                CrossSectionApi.computeSelfIntersects(in model, shapeIndex));
        }
    }
}
