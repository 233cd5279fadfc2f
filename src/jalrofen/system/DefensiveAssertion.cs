/*
 * Exception for defensive checks; like AssertionException, it trims as many leading stack trace
 * lines as the adjustment count it is given.
 */
using jalrofen.util;
using log = jalrofen.util.logging;

namespace jalrofen.system
{
    class DefensiveAssertion : JalrofenException
    {
        public DefensiveAssertion(string message, int additionalStackAdjustment = 0) :
            base(message)
        {
            stackTraceSkipCount = additionalStackAdjustment;
        }
    }
}
