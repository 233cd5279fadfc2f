/*
 * Splits a vector by sign into a new vector of the same length that keeps one sign and puts zero
 * everywhere else; for example, [-2, 3, 0] gives [0, 3, 0] from positives and [-2, 0, 0] from
 * negatives.
 */
using ixtaro.numerics;

namespace ixsavo.limitchecks
{
    static class CheckHelpers
    {
        public static NumericVector positives(NumericVector src)
        {
            var length = src.Length;
            var output = NumericVector.ofSize(length);
            for (var i = 0; i < length; i++)
            {
                output.values[i] = src.values[i] > 0 ? src.values[i] : 0;
            }
            return output;
        }

        public static NumericVector negatives(NumericVector src)
        {
            var length = src.Length;
            var output = NumericVector.ofSize(length);
            for (var i = 0; i < length; i++)
            {
                output.values[i] = src.values[i] < 0 ? src.values[i] : 0;
            }
            return output;
        }
    }
}
