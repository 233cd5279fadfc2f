/*
 * Thin wrappers over Json.NET: serialize leaves out null-valued properties, deserialize logs the
 * failing input at debug level and rethrows, and tryDeserialize logs it and returns null instead.
 * The clone methods make deep copies by serializing and reading the text back.
 */
using System;
using Newtonsoft.Json;
using jalrofen.util.logging;

namespace jalrofen.util
{
	public static class JsonUtils
	{
		public static string serialize(object o, bool indented = false)
		{
			var result = JsonConvert.SerializeObject(o,
				new JsonSerializerSettings()
				{
					NullValueHandling = NullValueHandling.Ignore,
					Formatting = indented ? Formatting.Indented : Formatting.None
				});
			return result;
		}

		public static string maybeSerialize(object o)
		{
			if(o == null) { return null; }
			return serialize(o);
		}

		public static readonly JsonSerializer serializer = JsonSerializer.CreateDefault(
			new JsonSerializerSettings()
			{
				NullValueHandling = NullValueHandling.Ignore
			});

		public static T deserialize<T>(string s)
		{
			// Null input returns the type's default without parsing.
			if(s == null) { return default(T); }
			try
			{
				return JsonConvert.DeserializeObject<T>(s);
			}
			catch(Exception)
			{
				Logger.debug(s);
				throw;
			}
		}

		public static T tryDeserialize<T>(string s) where T : class
		{
			if(s == null) { return default(T); }
			try
			{
				return JsonConvert.DeserializeObject<T>(s);
			}
			catch(Exception)
			{
				Logger.debug(s);
				return default(T);
			}
		}

		public static object deserialize(string s, Type type)
		{
			try
			{
				return JsonConvert.DeserializeObject(s, type);
			}
			catch(Exception)
			{
				Logger.debug(s);
				throw;
			}
		}

		public static T clone<T>(T src)
		{
			// Properties that are null or not serialized are absent from the copy.
			return deserialize<T>(serialize(src));
		}

		/// <summary> A copy, as a T, of a value held under one of T's interfaces. </summary>
		public static T clone<T>(object src)
		{
			// Serialization uses the runtime type of src, and the resulting JSON is read back as
			// T.
			return deserialize<T>(serialize(src));
		}
	}
}
