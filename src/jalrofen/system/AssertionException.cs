/*
 * Assertion failure exception whose stack trace drops as many leading lines as the adjustment
 * count it is given.
 */
using log = jalrofen.util.logging;

namespace jalrofen.system
{
    class AssertionException : JalrofenException
    {
        public AssertionException(string message, int additionalStackAdjustment = 0) :
            base(message)
        {
            stackTraceSkipCount = additionalStackAdjustment;
        }
    }
}
