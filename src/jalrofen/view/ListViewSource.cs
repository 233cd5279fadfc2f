/*
 * Indexes grouped entries for a sectioned list: a flattened array gives each entry's row, its
 * position in its category and its category's index, and a key lookup maps keys to rows. Instances
 * are not changed after construction; withoutKey and insertAt build new sources from the category
 * dictionary. Row and category order follow the dictionary's enumeration order.
 */
namespace jalrofen.view
{
	using System.Collections.Generic;
	using jalrofen.util;
	using jalrofen.util.collections;

	internal class ListViewSource<CATEGORY, ENTRY>
	{
		readonly Dictionary<string, int> lookupByKey = new Dictionary<string, int>();

		readonly Dictionary<CATEGORY, (string key, ENTRY data)[]> data;

		internal (CATEGORY category, string key, ENTRY data, int indexInCategory, int categoryIndex)[] flattenedEntries
		{
			get;
		}

		public (string key, ENTRY data)[] this[CATEGORY key] {
			get {
				if(data.TryGetValue(key, out var listOfKeys))
					return listOfKeys;
				// An unknown category yields an empty array rather than throwing.
				return new (string key, ENTRY data)[0];
			}
		}

		public int Count { get; }

		public CATEGORY[] Keys { get; }

		public ListViewSource((CATEGORY category, string key, ENTRY data)[] data)
			: this(
				data
					.groupBy(a => a.category)
					.map(a => (a.category, a.list.map(__ => (__.key, __.data)).toArray()))
					.toDictionary()
			)
		{
		}

		public ListViewSource(Dictionary<CATEGORY, (string key, ENTRY data)[]> data)
		{
			this.data = data;

			Count = 0;
			foreach(var kv in data)
				Count += kv.Value.Length;
			flattenedEntries = new (CATEGORY category, string key, ENTRY data, int indexInCategory, int categoryIndex)[Count];

			var categoryCount = new List<CATEGORY>();
			int entryCount = 0;
			foreach(var kv in data)
			{
				int indexInCategory = 0;
				categoryCount.Add(kv.Key);
				int categoryIndex = categoryCount.Count - 1;
				foreach(var entry in kv.Value)
				{
					int curEntryCount = entryCount++;
					flattenedEntries[curEntryCount] = (kv.Key, entry.key, entry.data, indexInCategory++, categoryIndex);
					// With duplicate keys the later row wins the lookup.
					lookupByKey[entry.key] = curEntryCount;
				}
			}
			Keys = categoryCount.toArray();
		}

		public int? getRowForKey(string key)
			=> lookupByKey.TryGetValue(key, out var row) ? row : null;

		public (CATEGORY category, string key, ENTRY data, int indexInCategory, int categoryIndex)? getEntryByKey(string key)
			=> getRowForKey(key) is int row 
				? flattenedEntries[row]
				: null;

		/// <summary>
		/// Removes every entry with that key in all categories; categories left empty stay as keys.
		/// </summary>
		public ListViewSource<CATEGORY, ENTRY> withoutKey(string key)
			=> new (data
					.map(categoryList => (categoryList.Key, categoryList.Value.filter(a => a.key != key).toArray()))
					.toDictionary());

		/// <summary>
		/// index ranges from 0 to Count; the entry goes into the category of the row at index, just
		/// before it, or after the last row when index equals Count. For A:[a0,a1], B:[b0], index 2
		/// gives B:[x,b0] and index 3 gives B:[b0,x]. An empty source throws.
		/// </summary>
		public ListViewSource<CATEGORY, ENTRY> insertAt(int index, (string key, ENTRY data) entry)
		{
			var isEnd = index == Count;
			var targetEntry = flattenedEntries[isEnd ? index - 1 : index];
			var position = isEnd ? targetEntry.indexInCategory + 1 : targetEntry.indexInCategory;
			return new (
				data
					.map(categoryList =>
						(categoryList.Key,
							(!Equals(categoryList.Key, targetEntry.category))
								? categoryList.Value
								: insertInto(categoryList.Value, position, entry))
					)
					.toDictionary());
		}

		private static (string key, ENTRY data)[] insertInto((string key, ENTRY data)[] source, int position, (string key, ENTRY data) entry)
		{
			var result = new (string key, ENTRY data)[source.Length + 1];
			System.Array.Copy(source, 0, result, 0, position);
			result[position] = entry;
			System.Array.Copy(source, position, result, position + 1, source.Length - position);
			return result;
		}

	}
}
