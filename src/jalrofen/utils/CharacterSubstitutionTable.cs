/*
 * Maps each character of one string to the character at the same index of another.
 */
using System.Collections.Generic;
using jalrofen.system;

namespace jalrofen.utils;

internal class CharacterSubstitutionTable {

    readonly Dictionary<char, char> table = new Dictionary<char, char>();

    public char this[char src] => this.table[src];

    /// <summary>
    /// The strings must be the same length. If a character repeats in src, its last position
    /// decides the mapping, and an unmapped character makes the indexer throw KeyNotFoundException.
    /// </summary>
    public CharacterSubstitutionTable(string src, string dst) {
        Conditions.assert.equals(src.Length, dst.Length, "Expected {0} but found {1}{2}", 0, "cst-cst-constr");
        for(int i = 0; i < src.Length; i++) {
            this.table[src[i]] = dst[i];
        }
    }
}
