namespace ixsavo.view.numpad
{
    /// <summary>A decimal digit typed on the numpad; its value is its number.</summary>
    internal enum Digit
    {
        /// <summary>
        /// Each value equals its digit, so (int)digit is the number typed; don't renumber.
        /// </summary>
        _0 = 0,
        _1 = 1,
        _2 = 2,
        _3 = 3,
        _4 = 4,
        _5 = 5,
        _6 = 6,
        _7 = 7,
        _8 = 8,
        _9 = 9
    }
}
