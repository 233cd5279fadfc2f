/*
 * Holds three shared assertion helpers: assert throws AssertionException, while defensive and
 * sanity both throw DefensiveAssertion. Each one is static, so its throwing switch and its
 * reporter are shared by every caller.
 */
namespace jalrofen.system
{
    static class Conditions
    {
        internal static readonly AssertHelper assert = new AssertHelper((message, additionalStackAdjustment) => 
            new AssertionException(message, additionalStackAdjustment));
        
        internal static readonly AssertHelper defensive = new AssertHelper((message, additionalStackAdjustment) => 
            new DefensiveAssertion(message, additionalStackAdjustment));
        
        internal static readonly AssertHelper sanity = new AssertHelper((message, additionalStackAdjustment) => 
            new DefensiveAssertion(message, additionalStackAdjustment));
    }
}
