/*
 * Wraps an array of parser tokens as a single value type.
 */
namespace beamer.model.parser {
	internal struct TokenString {
		public Token[] tokens;
	}
}
