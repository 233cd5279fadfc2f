/*
 * Builds the numpad setup for editing a load angle and writes edited angles back, keeping both the
 * numpad bounds and stored angles to plus or minus one full turn.
 */
using jalrofen.utils;
using ixtaro.numerics;
using ixsavo.model.design.loads;
using ixsavo.view.numpad;
using System;

namespace ixsavo.view.beam.controller.edit
{
    static class Load
    {
        public static NumpadState getAngleNumpadState(HasAngle model)
        {
            var state = new NumpadState();
            // An unset angle opens the numpad at 90 degrees.
            state.value = model.angle ?? (90.0 * AngleUnits.Degree);
            state.semantic = "angle";
            // The bounds are expressed in the model angle's own units, or radians when no angle is
            // set, so an angle held in degrees gets bounds of -360 to 360.
            state.MinValue = (-2 * Math.PI * AngleUnits.Radian).ConvertUnits(model.angle?.units ?? AngleUnits.Radian.key);
            state.MaxValue = (2 * Math.PI * AngleUnits.Radian).ConvertUnits(model.angle?.units ?? AngleUnits.Radian.key);
            state.onValidate = validateAngle;
            return state;
        }

        static bool validateAngle(value_with_units value)
        {
            return (double)value >= (double)(-2 * Math.PI * AngleUnits.Radian) && (double)value <= (double)(2 * Math.PI * AngleUnits.Radian);
        }

        public static void setAngle(HasAngle model, value_with_units? value)
        {
            if (value.HasValue)
            {
                // The clamp keeps the value within ±2π, and the result is stored in radians.
                value = MathUtils.clamp(value.Value, -2 * Math.PI, 2 * Math.PI) * AngleUnits.Radian;
            }
            // A null value is stored as is, clearing the angle.
            model.angle = value;
        }
    }
}
