/*
 * Builds a read-only grouped list model: entries grouped by category are flattened once into rows,
 * with each category giving a header row, its cells and a footer row, plus an index from entry key
 * to row. Edits never mutate; withoutKey and insertAt return new sources rebuilt from the grouped
 * dictionary.
 */
using System.Collections.Generic;
using System.Linq;
using jalrofen.util.collections;


namespace jalrofen.apps.view {
    
    /// <summary>
    /// Stores values of type ENTRY grouped by categories.
    ///
    /// The source provides an ordered representation of the backing data in
    /// the data structure here called "flattened entries", which contains a representation
    /// of the data readily available for use in a ListView implementation.
    /// </summary>
    internal class ListViewWithHeadersSource< CATEGORY, ENTRY> {
        private readonly Dictionary<CATEGORY, (string, ENTRY)[]> data;
        /// <summary>
        /// Groups the triples by category and keeps each entry as a (key, value) pair.
        /// </summary>
        public ListViewWithHeadersSource((CATEGORY, string, ENTRY)[] data) : this(
            data
                .groupBy(a => a.Item1)
                .map(a => (a.Item1, a.Item2
                    .map(__ => (__.Item2, __.Item3))
                    .toArray()))
                .toDictionary()) {
        }

        public ListViewWithHeadersSource(
            Dictionary<CATEGORY, (string, ENTRY)[]> data
        ) {
            this.data = data;
            Count = 0;
            foreach (var value in this.data.Values) {
                Count += value.Length;
            }
            // Dictionary keys are already unique, so this equals the number of categories.
            int categoryCount = data.map(a => a.Key).distinct().Count();
            // Example: category A with two entries and B with one gives 3 + 2 * 2 = 7 rows: A
            // header, two A cells, A footer, B header, B cell, B footer.
            flattenedEntries = new (CATEGORY, string, ENTRY, int, int, RowType)[Count + 2 * categoryCount];
            List<CATEGORY> categoryList = new List<CATEGORY>();
            int flattenedPosition = 0;
            foreach (KeyValuePair<CATEGORY,(string,ENTRY)[]> categoryEntry in data) {
                // Positions restart in each category: header 0, cells 1 to n, footer n + 1.
                int absolutePosition = 0;
                categoryList.Add(categoryEntry.Key);
                int categoryPosition = categoryList.Count - 1;
                flattenedEntries[flattenedPosition++] = (categoryEntry.Key, 
                    null!,
                    default!,
                    absolutePosition, 
                    categoryPosition,
                    RowType.Header);
                absolutePosition++;
                foreach ((string, ENTRY) entryValue in categoryEntry.Value) {
                    int position = flattenedPosition++;
                    flattenedEntries[position] =(categoryEntry.Key, 
                        entryValue.Item1, 
                        entryValue.Item2, 
                        absolutePosition, 
                        categoryPosition, 
                        RowType.Cell);
                    absolutePosition++;
                    // Maps the entry key to its flattened row index; if a key appears more than
                    // once, the last row written wins.
                    lookupByKey[entryValue.Item1] = position;
                }
                flattenedEntries[flattenedPosition++] =(categoryEntry.Key, 
                    null!, 
                    default!, 
                    absolutePosition,
                    categoryPosition,
                    RowType.Footer);
            }
            this.Keys = categoryList.toArray();
        }

        /// <summary>
        /// Each row holds the category, the entry key, the entry, the position within its category,
        /// the category's index in Keys, and the row type; header and footer rows have a null key
        /// and default entry.
        /// </summary>
        public (CATEGORY, string, ENTRY, int, int, RowType)[] flattenedEntries { get; }

        /// <summary>
        /// An unknown category gives an empty array instead of throwing.
        /// </summary>
        public (string, ENTRY)[] this [ CATEGORY key ] => data.TryGetValue(key, out var value) ? value : new (string, ENTRY)[]{};

        public int Count { get;  }
        public CATEGORY[] Keys { get; }


        private readonly Dictionary<string,int> lookupByKey = new Dictionary<string, int>();

        public int? getRowForKey(string key) {
            return lookupByKey.TryGetValue(key, out var value) ? value : (int?) null;
        }

        public (CATEGORY, string, ENTRY,int,int,RowType)? getEntryByKey(string key) {
            var entryIndex = getRowForKey(key);
            if (entryIndex == null) {
                return null;
            }
            return flattenedEntries[(int)entryIndex];
        }


        /// <summary>
        /// Removes every entry with that key in all categories; a category left empty still gets
        /// its header and footer rows.
        /// </summary>
        public ListViewWithHeadersSource<CATEGORY,ENTRY> withoutKey(string key) {
            return new ListViewWithHeadersSource<CATEGORY, ENTRY>(data
                .map(categoryList => (categoryList.Key, categoryList.Value
                    .filter(a => a.Item1 != key).toArray()))
                .toDictionary());
        }


        /// <summary>
        /// index is a flattened row index; the entry is appended to the end of that row's category
        /// whether the row is a header, cell or footer, and an index out of range throws.
        /// </summary>
        public ListViewWithHeadersSource<CATEGORY,ENTRY> insertAt(
            int index,
            (string,ENTRY) entry
        ) {

            var targetEntry = flattenedEntries[index];
            
            return new ListViewWithHeadersSource<CATEGORY, ENTRY>(data
                .map(categoryList => !EqualityComparer<CATEGORY>.Default.Equals(categoryList.Key, targetEntry.Item1)
                    ? (categoryList.Key, categoryList.Value)
                    : (categoryList.Key,categoryList.Value
                        .appended(entry)
                        .toArray())
                )
                .toDictionary());
        }
    }
}
