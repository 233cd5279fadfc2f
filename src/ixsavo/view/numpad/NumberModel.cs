/*
 * Holds the keypad number's sign and its whole and fractional digit lists, most significant digit
 * first.
 */
namespace ixsavo.view.numpad
{
    using System.Collections.Generic;

    using jalrofen.system;

    internal class NumberModel
    {
        public bool isPositive = true;
        public List<Digit> wholePart = new List<Digit>();
        public List<Digit> decimalPart = new List<Digit>();
    }
}
