/*
 * Holds a keypad's value together with its units, bounds and validation rule. The value setter
 * stores a number and its user units, rounding to five significant figures when the units change.
 * `ComputedValueWithUnits` rebuilds a unit-carrying value from them. `isInvalidInput` checks a
 * value against an optional callback and optional inclusive or exclusive bounds, comparing in
 * default units. `getUnits` uses the saved units, or looks up the user's settings by `semantic`
 * when none are set.
 */
namespace ixsavo.view.numpad
{
    using System;
    using jalrofen.config;
    using jalrofen.utils;
    using ixtaro.numerics;

    // Primarily, this class controls the *semantics* of this reusable component:
    // what units are we dealing with? What invalid input checks do we perform? etc.
    internal class NumpadState
    {
        public unit_info? units { get; set; }
        // e.g. force. A label used to look up the user's unit settings when no units are set.
        public string semantic { get; set; }
        /// <summary>
        /// The number in `units`. When it is non-null, `units` must also be set, because readers
        /// call `units.Value`.
        /// </summary>
        public double? _value;

        // The value in user units. Null means e.g. nothing has been entered yet.
        public value_with_units? value
        {
            set
            {
                if (value == null)
                {
                    this._value = null;
                }
                else
                {
                    var val = value.Value;

                    // When the units match, the number is kept exactly. When they differ, the
                    // converted number is rounded to five significant figures, for example
                    // 12.345678 becomes 12.346.
                    if (val.UserUnits.Equals(val.units))
                    {
                        this.units = val.UserUnits;
                        this._value = val.ValueInUserUnits;
                    }
                    else
                    {
                        this.units = val.UserUnits;
                        this._value = MathUtils.RoundSignificantFigures(val.ValueInUserUnits, 5);
                    }
                }
            }
        }
        public value_with_units? ComputedValueWithUnits
        {
            get
            {
                if (this._value == null)
                    return null;
                else
                    return new value_with_units(this._value.Value, this.units.Value);
            }
        }
        public value_with_units? MinValue { get; set; } = null;
        public bool minValueIsExclusive { get; set; } = false; // Used for thickness.
        public value_with_units? MaxValue { get; set; } = null;
        public Func<value_with_units, bool> onValidate { get; set; } = null;

        /// <summary>
        /// The callback and the bound values are copied as they are, so the clone and the original
        /// share the same validation rule.
        /// </summary>
        public NumpadState clone()
        {
            return new NumpadState
            {
                units = this.units,
                _value = this._value,
                MinValue = this.MinValue,
                MaxValue = this.MaxValue,
                minValueIsExclusive = this.minValueIsExclusive,
                semantic = this.semantic,
                onValidate = this.onValidate
            };
        }

        public bool isInvalidInput()
        {
            // An empty value is never reported as invalid.
            if(this._value == null)
                return false;
            value_with_units currValue = new value_with_units(this._value.Value, this.units.Value);
            return this.isInvalidInput(currValue);
        }

        public bool isInvalidInput(value_with_units currValue)
        {
            bool? validation = this.onValidate?.Invoke(currValue);

            // Each difference is null when its bound is unset, so that bound is skipped.
            // Comparisons are approximate, in default units.
            NumericValue? a = this.MinValue == null ? default(NumericValue?) : currValue.ValueInDefaultUnits.approx() - this.MinValue.Value.ValueInDefaultUnits.approx();
            NumericValue? b = this.MaxValue == null ? default(NumericValue?) : currValue.ValueInDefaultUnits.approx() - this.MaxValue.Value.ValueInDefaultUnits.approx();

            // A value rejected by the validation func is invalid regardless of MinValue and MaxValue.
            if (validation != false)
            {
                // An inclusive minimum rejects only values below it. An exclusive minimum also
                // rejects the minimum itself: with a minimum of 0, the value 0 is valid when
                // inclusive and invalid when exclusive.
                if (!this.minValueIsExclusive && a != null && a < 0d.approx())
                    return true;
                if (this.minValueIsExclusive && a != null && a <= 0d.approx())
                    return true;
                if (b != null && b > 0d.approx())
                    return true;

                return false;
            }

            // Reached only when the callback returns false.
            return true;
        }

        public unit_info getUnits(LightweightUserUnitsFacade userUnits)
        {
            if (this.units != null)
                return this.units.Value;

            return userUnits.tryGetSettings(this.semantic).Value;
        }
    }
}
