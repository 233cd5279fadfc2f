/*
 * Normalizes free text into tokens. It lowercases the text, separates number-like runs from other
 * runs, blanks out disallowed characters, unifies whitespace, rejoins slashes and hyphens, then
 * splits on spaces.
 */
using beamer.model.parser;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace beamer.parser {
internal class UserQueryService {
	public static readonly UserQueryService instance = new UserQueryService();
	/// <summary>
	/// Negated class: matches any character that is not a word character, whitespace, period,
	/// comma, hyphen or slash.
	/// </summary>
	private readonly Regex allowedCharacter = new Regex(@"[^\w\s\.,\-/]");
	private readonly Regex whitespaceRegex = new Regex("[\\s]");
	private readonly Regex implicitTokenRegex = new Regex(@"[\d\.\,/-]+|[^\s\d\.\,/-]+");

	public TokenString parseUserQuery(string query) {
		var lowercaseQuery = query.ToLower();
		string s = this.splitImplicitTokens(lowercaseQuery);
		string cleanedInput = this.replaceUnrecognizedCharacters(s);
		var cleanedReplacedInput = this.replaceWhitespaceWithSpaces(cleanedInput);
		var cleanedReplacedBracedInput = this.keepFractionsTogether(cleanedReplacedInput);
		string?[] tokenStrings = cleanedReplacedBracedInput.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

		var tokens = new List<Token>();
		foreach(string? tokenString in tokenStrings)
		{
			var token = Token.fromStrings(tokenString);
			tokens.Add(token!);
		}

		TokenString tkQuery = new TokenString {
			tokens = tokens.ToArray()
		};
		return tkQuery;
	}

	internal string replaceUnrecognizedCharacters(string userQuery) => allowedCharacter.Replace(userQuery," ");

	internal string replaceWhitespaceWithSpaces(string src) => whitespaceRegex.Replace(src," ");

	/// <summary>
	/// A run of digits, periods, commas, slashes and hyphens forms one token, and any other
	/// non-space run forms another, so "ipe200x1/2" becomes "ipe 200 x 1/2".
	/// </summary>
	internal string splitImplicitTokens(string src) {
		var matches = implicitTokenRegex.Matches(src);
		var values = new string[matches.Count];
		for (int i = 0; i < matches.Count; i++) values[i] = matches[i].Value;
		return string.Join(" ",values);
	}
	/// <summary>
	/// Example: splitImplicitTokens turns "lb/ft" into "lb / ft", and this step rejoins it to
	/// "lb/ft".
	/// </summary>
	private string keepFractionsTogether(string src) {
		//allow spaces around fraction/adjoining characters to keep together for formatting ie. num-size, lb / ft
		src = src.Replace(" / ","/");
		src = src.Replace(" - ","-");
		return src;
	}
}
}
