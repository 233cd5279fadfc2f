/*
 * Exposes one shared localized string factory through nl.strings. Multiplying it by a user context
 * pairs the two, and dividing it by a key looks up that key and casts the result to string.
 */
namespace jalrofen.apps.nls
{
    static class nl
    {
        public static NLStrings strings => NLStrings.Current;
    }
    
    class NLStrings : localization.AbstractLocalizableStringFactory
    {
        public static readonly NLStrings Current = new NLStrings();

        public static NLStringsForUser operator *(NLStrings a, app.user_context u) => new NLStringsForUser { nl = a, user = u};

        public static string operator /(NLStrings a, object key) => (string) a[key];
    }
}
