/*
 * Wraps a string as a token, storing it in Unicode-normalized form.
 */
namespace beamer.model.parser
{
    class Token
    {
        public string EquivalentValue;

        public static Token fromStrings(string equivalentValue)
        {
            return new Token { EquivalentValue = equivalentValue.Normalize() };
        }
    }
}
