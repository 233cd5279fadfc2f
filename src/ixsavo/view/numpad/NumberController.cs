/*
 * Turns keypad edits into a signed number of up to twelve digits. It keeps a `NumberModel` (a
 * sign, a list of whole digits and a list of fractional digits) and an editing state that chooses
 * which list `append` and `backspace` change. `initialize` splits an incoming decimal or double
 * into those lists. `getRawValue` joins them back into a decimal and a double.
 * `addDecimalSeparator` moves editing into the fractional part, and `backspace` on an empty
 * fractional part moves it back.
 */
namespace ixsavo.view.numpad
{
    using System;
    using System.Linq;
    using System.Collections.Generic;

    using jalrofen.system;
    using jalrofen.utils;

    internal class NumberController
    {
        /// <summary>
        /// The limit counts whole and fractional digits together.
        /// </summary>
        internal const int MAX_DIGITS = 12;

        private readonly NumberModel model = new NumberModel();
        private EditingState editingState;

        public void initialize(decimal? decimalInput, double? doubleInput)
        {
            // If a double is given, its sign decides; otherwise a null or non-negative decimal
            // counts as positive.
            this.model.isPositive = doubleInput != null
                ? doubleInput.Value.getSign() > 0
                : decimalInput == null || decimalInput >= 0;

            // The decimal input wins when both are given; the sign is already saved, so only the
            // magnitude is kept.
            decimal? decimalVal = decimalInput ?? (decimal?)doubleInput;
            decimal? val = decimalVal == null ? null : Math.Abs(decimalVal.Value);

            decimalInput = val;

            decimal wholePart = decimal.Floor(decimalInput.GetValueOrDefault());
            this.model.wholePart = decimalInput == null
                ? new List<Digit>()
                : this.toList(wholePart);

            decimal decimalPart = decimalInput.GetValueOrDefault() - wholePart;

            // The fractional part gets whatever digits the whole part leaves. For 3.25 the whole
            // part is [3], so 11 fractional digits are allowed.
            var decimalCount = Math.Max(0, MAX_DIGITS - this.model.wholePart.Count);

            decimal decimalScale = MathUtils.decimalPow(decimalCount, 10);

            // The fraction is scaled to an integer, and casting to long drops digits past the
            // budget. For 3.25 this gives 25000000000.
            long longDecimalPart = (long)(decimalPart * decimalScale);

            // Padding restores leading zeros that `toList` drops. For 3.05 the scaled value has 10
            // digits, so it is padded to 11 to give 0 5 0 and so on; trimming then leaves [0, 5].
            // For null input all digits trim away.
            this.model.decimalPart = this.padLeft(this.toList(longDecimalPart), decimalCount);

            this.trimTrailingZeros(this.model.decimalPart);

            // Editing resumes in the fractional part only if fractional digits remain after
            // trimming.
            this.editingState = this.model.decimalPart.Count > 0 ? EditingState.Fractional : EditingState.Whole;
        }

        public void flipSign()
        {
            this.model.isPositive = !this.model.isPositive;
        }

        public void append(Digit d)
        {
            // At twelve digits, further digits are ignored silently.
            if (this.getLength() >= MAX_DIGITS) return;

            switch (this.editingState)
            {
                case EditingState.Whole:
                    this.model.wholePart.Add(d);
                    break;
                case EditingState.Fractional:
                    this.model.decimalPart.Add(d);
                    break;
                default:
                    break;
            }
        }

        public void addDecimalSeparator()
        {
            // Calling this again has no effect, and any fractional digits already there are kept.
            this.editingState = EditingState.Fractional;
        }

        public void backspace()
        {
            switch (this.editingState)
            {
                case EditingState.Whole:
                    // Backspace with no whole digits clears a lone minus sign.
                    if (!this.tryRemoveLast(this.model.wholePart))
                        this.model.isPositive = true;
                    break;
                case EditingState.Fractional:
                    // Backspace with no fractional digits removes the separator itself.
                    if (!this.tryRemoveLast(this.model.decimalPart))
                        this.editingState = EditingState.Whole;
                    break;
                default:
                    break;
            }
        }

        public int getDecimalPlaces()
        {
            return this.model.decimalPart.Count;
        }

        public bool outputHasTrailingDecimal()
        {
            // True after a separator with no digits yet, for example "3.".
            return this.model.decimalPart.Count == 0 && this.editingState == EditingState.Fractional;
        }

        public bool outputIsEmptyNegative()
        {
            // True when only a minus sign has been entered.
            return this.getLength() == 0
                && this.model.isPositive == false;
        }

        public ((decimal, double)?, bool) getRawValue()
        {
            // With no whole digits and no separator there is no value, only the sign. After a
            // separator with no whole digits, the whole part counts as 0.
            if (this.editingState == EditingState.Whole && this.model.wholePart.Count == 0)
                return (default, this.model.isPositive);

            long wholeVal = concatenate(this.model.wholePart);
            long decimalVal = concatenate(this.model.decimalPart);

            decimal wholePart = wholeVal;
            // Dividing by ten to the count keeps leading zeros: [0, 5] becomes 5 / 100 = 0.05.
            decimal decimalPart = (decimalVal / MathUtils.decimalPow(this.model.decimalPart.Count, 10));

            var sign = this.model.isPositive ? decimal.One : decimal.MinusOne;
            // For example, whole [1, 2] and fractional [0, 5] with a negative sign give -(12 +
            // 0.05) = -12.05.
            decimal val = sign * (wholePart + decimalPart);

            double doubleVal = (double)sign * (double)(wholePart + decimalPart);


            return ((val, doubleVal), this.model.isPositive);
        }

        private bool tryRemoveLast(List<Digit> list)
        {
            if (list.Count <= 0)
                return false;

            list.RemoveAt(list.Count - 1);
            return true;
        }

        private List<Digit> toList(decimal value)
        {
            Conditions.assert.isTrue(value >= 0, "Expected true", 0, "nc-tl");

            List<Digit> list = new List<Digit>();

            // Digits come off the low end and are inserted at the front, so the list reads most
            // significant first.
            while (value > 0)
            {
                decimal remainder = value % 10;
                value = (value - remainder) / 10;

                Digit nextDigit = getDigit((long)remainder);
                list.Insert(0, nextDigit);
            }

            // Zero has no digits in the loop, so it is stored as a single 0.
            if (list.Count == 0)
                list.Add(Digit._0);

            return list;
        }

        public static Digit getDigit(long digit)
        {
            switch (digit)
            {
                case 0: return Digit._0;
                case 1: return Digit._1;
                case 2: return Digit._2;
                case 3: return Digit._3;
                case 4: return Digit._4;
                case 5: return Digit._5;
                case 6: return Digit._6;
                case 7: return Digit._7;
                case 8: return Digit._8;
                case 9: return Digit._9;
                // Anything outside 0 to 9 hits the assertion.
                default: return Conditions.assert.thisNeverReturns<Digit>();
            }
        }

        private List<Digit> padLeft(List<Digit> digits, int decimalCount)
        {
            while (digits.Count < decimalCount)
                digits.Insert(0, Digit._0);

            return digits;
        }

        private void trimTrailingZeros(List<Digit> digits)
        {
            // Scans back from the end and stops at the first non-zero digit, so a list of all
            // zeros becomes empty.
            for (int i = digits.Count - 1; i >= 0; i--)
            {
                if (digits[i] != Digit._0)
                    break;

                digits.RemoveAt(i);
            }
        }

        private int getLength()
        {
            return this.model.wholePart.Count + this.model.decimalPart.Count;
        }

        private long concatenate(List<Digit> digits)
        {
            // Leading zeros do not change the result, which is why `getRawValue` scales by the
            // list's length.
            long acc = 0;
            foreach (var d in digits)
                acc = (acc * 10) + (int)d;

            return acc;
        }

        private enum EditingState
        {
            Whole, // Also the "none" state.
            Fractional,
        }
    }
}
