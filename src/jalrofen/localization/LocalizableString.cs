/*
 * Stores one text's translations keyed by L and picks which one to show. Both toLocalized
 * overloads fall back to L.en, then to the first entry the dictionary enumerates, then to "".
 * ToString and the implicit string conversion use the global PreferredLanguages order.
 */
using System.Collections.Generic;
using jalrofen.app;

namespace jalrofen.localization
{
    internal struct translated_string
    {
        public string value { get; set; }

        public bool auto { get; set; }

        public string comment { get; set; }
    }

    internal class LocalizableString
    {
        public readonly Dictionary<L, translated_string> data = new Dictionary<L, translated_string>();

        public string this[L index]
        {
            set
            {
                // Writing through the indexer replaces the whole entry, so auto and comment go
                // back to their defaults.
                data[index] = new translated_string { value = value };
            }
        }

        /// <summary>
        /// toLocalized() checks these in array order. The initial one-element array holds only the
        /// default L value.
        /// </summary>
        public static L[] PreferredLanguages { get; set; } = new L[1];

        public string toLocalized()
        {
            foreach (L index in PreferredLanguages)
            {
                if (data.ContainsKey(index))
                {
                    return data[index].value;
                }
            }
            if (data.ContainsKey(L.en))
            {
                return data[L.en].value;
            }
            foreach (translated_string str in data.Values)
            {
                return str.value;
            }
            return "";
        }

        public string toLocalized(user_context user)
        {
            // With no user language, this uses the global PreferredLanguages. With one,
            // PreferredLanguages is not consulted at all.
            if (!user.language.HasValue)
            {
                return toLocalized();
            }
            if (data.ContainsKey(user.language.Value))
            {
                return data[user.language.Value].value;
            }

            if (data.ContainsKey(L.en))
            {
                return data[L.en].value;
            }
            foreach (translated_string str in data.Values)
            {
                return str.value;
            }
            return "";
        }

        public override string ToString()
        {
            return toLocalized();
        }

        public static implicit operator string(LocalizableString s)
        {
            return s.toLocalized();
        }
    }
}
