/*
 * Decides whether every query token is found among a document's tokens. Each matched document
 * token is consumed, so it cannot satisfy two query tokens. An empty query always matches.
 */
using beamer.model.parser;
using System;
using System.Collections.Generic;

namespace beamer.parser {
internal class QueryEvaluationService {
	public static readonly QueryEvaluationService instance = new QueryEvaluationService();
	public bool matches(TokenString userQuery, TokenString _document) {
		// Cloned because query tokens are rewritten in place below when only a prefix matches.
		Token[] q = ((Token[])userQuery.tokens.Clone());
		int i = 0;
		int m = q.Length;
		var d = new List<Token>(_document.tokens);
		int j = 0;
		while (m > i) {
			Token q_i = q[i++];
			bool fullyContained = false;
			bool partiallyContained = false;
			int T = d.Count;
			while (T > j) {
				for (int k = j; k < T; k++) {
					if (containsB(d[k],q_i)) {
						// "d" contains "q_i". Remove from "d". 
						d.RemoveAt(k);
						fullyContained = true;
						break;
					} else if (containsBAtStart(q_i,d[k],out var remainder)) {
						// "q_i" contains "d". Replaces q_i in decompose list for "1.25-38" case.
						--i;
						q[i] = remainder;
						d.RemoveAt(k);
						partiallyContained = true;
						break;
					}
				}

				if (!fullyContained && !partiallyContained) {
					++j;
				}

				if (fullyContained | partiallyContained) {
					break;
				}
			}
			// A query token with neither a full match nor a prefix match fails the whole query.
			if (!fullyContained && !partiallyContained) {
				return false;
			}
		}

		return true;
	}

	private bool containsB(Token a,Token b) => a.EquivalentValue is not null && b.EquivalentValue is not null && a.EquivalentValue.Contains(b.EquivalentValue);
	private bool containsBAtStart(Token a, Token b, out Token c) {
		string? l = a.EquivalentValue;
		string? l2 = b.EquivalentValue;
		if (l is not null && l2 is not null && l.Contains(l2) && l.StartsWith(l2,StringComparison.Ordinal)) {
			string? remainder = l.Substring(l2.Length);
			c = Token.fromStrings(remainder);
			return true;
		} else {
			c = null!;
			return false;
		}
	}
}
}
