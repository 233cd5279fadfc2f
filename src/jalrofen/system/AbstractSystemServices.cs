/*
 * Base for system services that builds object storage on top of string storage. StoreObject
 * serializes a value to JSON, stores it under its key and returns the text written, while
 * LoadObject reads the string back and parses it. Subclasses supply the key-value string store and
 * asset access.
 */
using System.IO;
using jalrofen.util;
using jalrofen.util.logging;
using log = jalrofen.util.logging;

namespace jalrofen.system
{
	abstract class AbstractSystemServices : IS
	{
		public string json(object o)
		{
			return JsonUtils.serialize(o);
		}
		
		public T unjson<T>(string s)
		{
			return JsonUtils.deserialize<T>(s);
		}
		
		public void Sleep(int milliseconds)
		{
			System.Threading.Thread.Sleep(milliseconds);
		}
		
		public T LoadObject<T>(string key)
		{
			string serialized = LoadString(key);
			// A missing key reads as null and yields default(T), such as null for a class or 0 for
			// an int, without calling the parser.
			if (serialized == null) {
				return default(T);
			}
			return unjson<T>(serialized);
		}

		public string StoreObject<T>(string key, T serializableObject)
		{
			string s = json(serializableObject);
			StoreString(key, s);
			return s;
		}
		
		public abstract string[] listStoreKeys();
		
		public abstract void StoreString(string key, string value);
		
		public abstract string LoadString(string key);
		
		public abstract Stream OpenAssetFileStream(string path);
		
		public abstract bool tryOpenAssetFileStream(string path, out Stream stream);
		
		public abstract string[] listAssets(string path);
	}
}
