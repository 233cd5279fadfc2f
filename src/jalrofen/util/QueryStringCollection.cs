/*
 * Holds query parameters in a string dictionary. The indexer returns null for a missing key. parse
 * builds the dictionary with HttpUtility.ParseQueryString, and ToString joins the pairs with & and
 * URL-encodes the values but not the keys.
 */
using System.Collections.Generic;
using System.Web;
using System.Linq;
using jalrofen.util.logging;

namespace jalrofen.util
{
	public class QueryStringCollection
	{
		public string this[string key]
		{
			get
			{
				if(data.TryGetValue(key, out string result))
				{
					return result;
				}
				return null;
			}

			set { data[key] = value; }
		}

		public Dictionary<string, string> data { get; protected set; } = new Dictionary<string, string>();


		public override string ToString()
		{
			return string.Join("&", data.Select(p => p.Key + "=" + HttpUtility.UrlEncode(p.Value)));
		}

		public static QueryStringCollection parse(string queryString)
		{
			return new QueryStringCollection() { data = parseQueryString(queryString) };
		}

		public static Dictionary<string, string> parseQueryString(string query)
		{
			var nameValues = HttpUtility.ParseQueryString(query);
			var pairs = new Dictionary<string, string>();
			foreach(var key in nameValues.Keys)
			{
				var keyStr = key?.ToString();
				// Null or empty keys are dropped.
				if(!string.IsNullOrEmpty(keyStr))
				{
					// For a repeated key the collection's indexer joins the values with commas, so
					// a=1&a=2 stores 1,2.
					pairs[keyStr] = nameValues[keyStr];
				}
			}

			return pairs;
		}
	}
}
