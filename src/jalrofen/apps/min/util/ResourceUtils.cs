/*
 * Reads an asset file through the current system services instance, takes its whole text, and
 * deserializes it as YAML or JSON into the requested type. The reader and the asset stream are
 * disposed when the call returns.
 */
using System.IO;
using jalrofen.system;
using jalrofen.util;
using static jalrofen.system.ISInstance;

namespace jalrofen.apps.min.util
{
	static class ResourceUtils
	{
		public static T readFromYamlFile<T>(string resourceFile)
		{
			using (var sr = new StreamReader(current.OpenAssetFileStream(resourceFile)))
			{
				return YamlUtils.deserialize<T>(sr.ReadToEnd());
			}
		}
		
		public static T readFromJsonFile<T>(string resourceFile)
		{
			using (var sr = new StreamReader(current.OpenAssetFileStream(resourceFile)))
			{
				return JsonUtils.deserialize<T>(sr.ReadToEnd());
			}
		}
	}
}
