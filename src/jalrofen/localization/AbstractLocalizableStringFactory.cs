/*
 * Holds a table from label to LocalizableString. Subclasses fill it through the protected indexer
 * setters, and ingestStrings fills it from nested label-to-translation maps such as NLLoader
 * reads. Lookups go through maybeFind, which gives null for an unknown label. find and the indexer
 * getters turn that null into an empty LocalizableString, while tryKeyToLocalized returns the key
 * itself.
 */
using System.Collections.Generic;
using jalrofen.app;
using jalrofen.util;
using jalrofen.util.collections;
using jalrofen.util.logging;

namespace jalrofen.localization
{
    internal abstract class AbstractLocalizableStringFactory
    {
        /// <summary>
        /// The table is keyed by label. The object indexer reads and writes under label.ToString(),
        /// so both indexers share one key space.
        /// </summary>
        private readonly Dictionary<string, LocalizableString> values = new Dictionary<string, LocalizableString>();

        protected AbstractLocalizableStringFactory ____
        {
            get
            {
                return this;
            }
        }

        protected AbstractLocalizableStringFactory AUTO
        {
            get
            {
                return this;
            }
        }

        public LocalizableString this[string label]
        {
            get
            {
                return find(label);
            }
            protected set
            {
                values[label] = value;
            }
        }

        public LocalizableString this[object label]
        {
            get
            {
                return find(label.ToString());
            }
            protected set
            {
                values[label.ToString()] = value;
            }
        }

        public LocalizableString maybeFind(string label)
        {
            LocalizableString result;
            if (values.TryGetValue(label, out result))
            {
                return result;
            }
            return null;
        }

        public LocalizableString find(string label)
        {
            // The empty LocalizableString is not added to values. Each miss therefore returns a
            // new instance, whose toLocalized() gives "".
            return maybeFind(label) ?? new LocalizableString();
        }

        public string tryKeyToLocalized(string key)
        {
            // A missing key comes back unchanged: tryKeyToLocalized("Save") returns "Save" when no
            // such label was loaded.
            return maybeFind(key)?.toLocalized() ?? key;
        }

        public string tryKeyToLocalized(string key, user_context userContext)
        {
            return maybeFind(key)?.toLocalized(userContext) ?? key;
        }

        internal void ingestStrings(Dictionary<string, Dictionary<string, string>> strings)
        {
            // Each outer entry becomes (label, pairs of (L, text)). Inner keys that
            // Utils.tryParse<L> cannot turn into an L value are dropped, and the remaining pairs
            // are merged into values.
            SystemCollectionsExtensions.forEach(
                SystemCollectionsExtensions.map(strings,
                    a => (a.Key,
                        SystemCollectionsExtensions.map(
                            SystemCollectionsExtensions.filter(a.Value, __ => Utils.tryParse<L>(__.Key) != null),
                            __ => (Utils.tryParse<L>(__.Key).Value, __.Value)))),
                a =>
                {
                    LocalizableString nls;
                    // A repeated label is merged, not replaced. Its new texts overwrite the same L
                    // keys, and its other L keys are kept.
                    if (!values.TryGetValue(a.Item1, out nls))
                    {
                        values[a.Item1] = nls = new LocalizableString();
                    }
                    else
                    {
                        Logger.debug("Duplicate string " + a.Item1);
                    }

                    SystemCollectionsExtensions.forEach(a.Item2, __ => { nls[__.Item1] = __.Item2; });
                });
        }
    }
}
