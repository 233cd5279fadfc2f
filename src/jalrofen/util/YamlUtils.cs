/*
 * Shared YamlDotNet serializer and deserializers, with helpers that read and write strings and
 * files. Every failure is logged as an error naming the type and source, then rethrown. The
 * default deserializer is lenient about unknown keys, and the config-file variant is strict.
 */
using System;
using System.IO;
using YamlDotNet.Serialization;
using jalrofen.util.logging;

namespace jalrofen.util
{
	public static class YamlUtils
	{
		/// <summary>
		/// Null and default-valued members are omitted, and aliases are disabled, so repeated
		/// objects are written out in full.
		/// </summary>
		public static readonly ISerializer serializer = new SerializerBuilder()
			.ConfigureDefaultValuesHandling(DefaultValuesHandling.OmitNull | DefaultValuesHandling.OmitDefaults)
			.DisableAliases()
			.Build();

		/// <summary>
		/// Keys with no matching member are ignored rather than raising an error.
		/// </summary>
		public static IDeserializer deserializer = new DeserializerBuilder()
			.IgnoreUnmatchedProperties()
			.Build();

		/// <summary>
		/// Without IgnoreUnmatchedProperties, an unknown key in a config file throws, and
		/// readObject then logs and rethrows it.
		/// </summary>
		private static readonly IDeserializer configFileDeserializer = new DeserializerBuilder()
			.Build();

		/// <summary>
		/// Maps hyphenated YAML keys onto members by naming convention, ignoring unmatched keys.
		/// </summary>
		public readonly static IDeserializer hyphenatedDeserializer = new DeserializerBuilder()
			.IgnoreUnmatchedProperties()
			.WithNamingConvention(new YamlDotNet.Serialization.NamingConventions.HyphenatedNamingConvention())
			.Build();

		public static T deserialize<T>(string yaml)
		{
			try
			{
				return deserializer.Deserialize<T>(yaml);
			}
			catch
			{
				Logger.error(String.Format("Error parsing {0} object from YAML source {1}", typeof(T), yaml));
				throw;
			}
		}
		public static string serialize<T>(T o)
		{
			try
			{
				return serializer.Serialize(o);
			}
			catch
			{
				Logger.error(String.Format("Error serializing {0} object to YAML source.", typeof(T)));
				throw;
			}
		}

		/// <summary> Read any object from a YAML file </summary>
		public static T readObject<T>(string path, IDeserializer customDeserializer = null)
		{
			try
			{
				using(var reader = new StreamReader(File.OpenRead(path)))
				{
					// A null customDeserializer falls back to the lenient default.
					return (customDeserializer ?? deserializer).Deserialize<T>(reader);
				}
			}
			catch
			{
				Logger.error(String.Format("Error parsing {0} object from YAML file {1}", typeof(T), path));
				throw;
			}
		}

		public static T tryReadObject<T>(string path, IDeserializer customDeserializer = null)
		{
			// A missing file gives default(T), but a file that exists and fails to parse still
			// throws.
			if(File.Exists(path))
			{
				return readObject<T>(path, customDeserializer);
			}
			return default(T);
		}

		public static T tryReadConfigFile<T>(string path)
		{
			if(File.Exists(path))
			{
				return readConfigFile<T>(path);
			}
			return default(T);
		}

		public static T readConfigFile<T>(string path)
		{
			return readObject<T>(path, configFileDeserializer);
		}

		/// <summary> Serialize the object to a file </summary>
		public static void writeObject<T>(string path, T o, bool createDirectoryIfNeeded = true)
		{
			if(createDirectoryIfNeeded)
			{
				// getDirectory throws when the path has no separator, so a bare file name fails
				// here unless createDirectoryIfNeeded is false.
				FileSystem.ensurePath(FileSystem.getDirectory(path));
			}
			try
			{
				// FileMode.Create truncates an existing file, and FileShare.None blocks other
				// opens while writing.
				using(var fs = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None))
				using(var writer = new StreamWriter(fs))
				{
					serializer.Serialize(writer, o);
				}
			}
			catch
			{
				Logger.error(String.Format("Error writing {0} object to YAML file {1}", typeof(T), path));
				throw;
			}
		}
	}
}
